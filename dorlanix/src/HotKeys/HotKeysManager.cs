/*
 * Keeps one key combination per hot key type and runs the action registered for a type when its
 * combination is pressed. The constructor builds four default combinations and subscribes to the
 * keyboard hook, but combinationList stays empty until Initialize fills it from configuration and
 * then from the defaults. SetCombination stores each combination. Global ones are registered with
 * the keyboard hook, and local ones become WPF key bindings on the launch pad window; the key is
 * also written back into the user config key set. Each press, from the hook or CheckMatch, walks
 * the combinations until one matches, then runs its action and raises MatchFound.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using dorlanix.Config;
using dorlanix.Log;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Runtime.InteropServices;

namespace dorlanix.HotKeys
{
	public class HotKeysManager : System.IDisposable
	{
		private DorlaNixLogger logger = DorlaNixLogger.LoggerInstance;

		#region Variables
		/// <summary>
		/// Raises KeyPressed for pressed keys and takes registrations of global combinations;
		/// Dispose releases it.
		/// </summary>
		private KeyboardHook keyboardHook = new KeyboardHook();

		/// <summary>
		/// Actions per hot key type; a matching type with no action still raises MatchFound but
		/// runs nothing.
		/// </summary>
		private HotKeysActionList actionList;

		/// <summary>Stores current combination.</summary>
		private System.Collections.Generic.Dictionary<HotKeysEnum, HotKeysCombination> combinationList;

		/// <summary>Stores default combination.</summary>
		private System.Collections.Generic.Dictionary<HotKeysEnum, HotKeysCombination> defaultCombinationList;

		/// <summary>Typical map of keys to readable modifier keys</summary>
		private Dictionary<ModifierKeys, List<Keys>> mapKeysToReadable = new Dictionary<ModifierKeys, List<Keys>>()
		{
			{ ModifierKeys.Control, new List<Keys>() { Keys.LControlKey, Keys.RControlKey } },
			{ ModifierKeys.Alt,     new List<Keys>() { Keys.LMenu, Keys.RMenu } },
			{ ModifierKeys.Shift,   new List<Keys>() { Keys.LShiftKey, Keys.RShiftKey } },
			{ ModifierKeys.Windows, new List<Keys>() { Keys.RWin, Keys.LWin } }
		};

		/// <summary>
		/// Gates only running actions; MatchFound is still raised while this is false.
		/// </summary>
		private bool enableHotKeys;

		#endregion

		#region Constructor and initializer

		/// <summary>Initializes class.</summary>
		private static readonly HotKeysManager instance = new HotKeysManager();

		/// <summary>
		/// DisableListening before EnableListening drops any earlier subscription, so the handler
		/// is attached once.
		/// </summary>
		private HotKeysManager()
		{
			DisableListening();
			
			actionList = new HotKeysActionList();
			combinationList = new System.Collections.Generic.Dictionary<HotKeysEnum, HotKeysCombination>();

			InitializeDefaultCombinations();

			EnableListening();
			EnableHotKeys();
		}

		/// <summary>
		/// The static readonly field is created once by the runtime, so every caller shares this
		/// instance and its state.
		/// </summary>
		public static HotKeysManager GetInstance()
		{
			return instance;
		}
		
		#endregion
		
		#region Event managing

		/// <summary> Represents the method that will handle the MatchFound event</summary>
		public event EventHandler<MatchHotKeyEventArgs> MatchFound;

		#endregion

		#region Properties

		public System.Collections.Generic.Dictionary<HotKeysEnum, HotKeysCombination> DefaultCombinationList
		{
			get { return defaultCombinationList; }
		}

		public HotKeysActionList ActionList
		{
			get { return actionList; }
		}

		#endregion

		/// <summary>
		/// Clears combinations and launch pad bindings first, so a second call replaces everything.
		/// For each type the first configured entry wins. Example: a key set with CallEnd twice and
		/// no CallAnswer applies the first CallEnd, logs the second, and takes CallAnswer from the
		/// defaults.
		/// </summary>
		public void Initialize(Config.HotKeysData keysData)
		{
			combinationList.Clear();
			Window launchPad = WindowLaunchPad.GetInstance();
			if (launchPad != null)
				launchPad.InputBindings.Clear();

			if (keysData != null && keysData.KeySet != null)
			{
				try
				{
					foreach (Config.HotKey key in keysData.KeySet)
					{
						// check defaults
						if (defaultCombinationList.ContainsKey(key.Type))
						{
							// check if necessary hot key for necessary action is already defined
							if (!combinationList.ContainsKey(key.Type))
								SetCombination(key);
							else
								Log("HotKeysManager::Initialize: Hot key {0} is already defined to {1}", key.Type, combinationList[key.Type].ToString());

						}
						else
							Log("HotKeysManager::Initialize: {0} is not supported hot key", key.Type);
					}
				}
				catch (System.Exception ex)
				{
					// An exception ends the loop early, but InitializeDefaults below still fills
					// every type left unset.
					Log("HotKeysManager::Initialize: exception {0}", ex.Message);
				}
			}

			InitializeDefaults();
		}

		/// <summary>
		/// Adds the default for each type still missing. For types set from config, it copies the
		/// default resource key so labels come from the defaults, not the config.
		/// </summary>
		private void InitializeDefaults()
		{
			foreach (System.Collections.Generic.KeyValuePair<HotKeysEnum, HotKeysCombination> defaultKey in defaultCombinationList)
			{
				if (!combinationList.ContainsKey(defaultKey.Key))
					SetCombination(defaultKey.Value.HotKey);
				else // to provide normal hot keys localization
					combinationList[defaultKey.Key].ResourceKey = defaultKey.Value.ResourceKey;
			}
		}
		
		/// <summary>Initializes local combination place.</summary>
		public void AddLocalCombination(HotKeysEnum hotKeyType, HotKeysCombination combination)
		{
			// Binds only when an action is already registered; otherwise AddHotKey binds it once
			// the action arrives.
			System.Action action = actionList.GetHotKeysAction(hotKeyType);
			if (action != null)
			{
				SetLocalCombination(combination, action);
			}
		}
		
		/// <summary>Adds new action with hot key.</summary>
		public void AddHotKey(HotKeysEnum hotKeyType, Action action)
		{
			actionList.AddHotKeyAction(hotKeyType, action);
			// Needs Initialize to have set this type; the dictionary indexer throws
			// KeyNotFoundException otherwise.
			HotKeysCombination combination = combinationList[hotKeyType];
			if (!combination.IsGlobal)
				SetLocalCombination(combination, action);
		}

		/// <summary>Initializes local combination place.</summary>
		private void SetLocalCombination(HotKeysCombination combination, Action action)
		{
			// Converts the stored virtual-key code to a WPF Key. A binding with the same key and
			// modifiers is reused and its command replaced, so each chord keeps one binding and
			// the latest action wins. The command is always enabled.
			Window launchPad = WindowLaunchPad.GetInstance();

			Key key = KeyInterop.KeyFromVirtualKey((int)combination.Key);

			KeyBinding keyBinding = launchPad.InputBindings
				.OfType<KeyBinding>()
				.FirstOrDefault(i => (i.Key == key && i.Modifiers == combination.Modifiers));

			ICommand command = new  dorlanix.Info.RelayCommand((p) => true, (p) => action());

			if (keyBinding == null)
			{
				keyBinding = new KeyBinding()
				{
					Command = command,
					Key = key,
					Modifiers = combination.Modifiers
				};
				launchPad.InputBindings.Add(keyBinding);
			}
			else
			{
				keyBinding.Key = key;
				keyBinding.Modifiers = combination.Modifiers;
				keyBinding.Command = command;
			}
		}

		/// <summary>Removes hot key from map.</summary>
		public void RemoveHotKey(HotKeysEnum hotKeyType)
		{
			// Only the action list changes; the combination and any key binding stay.
			actionList.RemoveHotKeyAction(hotKeyType);
		}

		/// <summary>Removes action and hot key code from map.</summary>
		public void RemoveHotKey(HotKeysEnum hotKeyType, Action action)
		{
			actionList.RemoveHotKeyAction(hotKeyType, action);
		}

		/// <summary>Listen for key press</summary>
		public void EnableListening()
		{
			try
			{
				// Each call adds one more subscription, and each one runs the handler once per
				// press.
				keyboardHook.KeyPressed += new EventHandler<KeyPressedEventArgs>(HookManager_ChangeKeyState);
			}
			catch (Exception ex)
			{
				Log("HotKeysManager:EnableListening: exception " + ex.Message);
			}
		}

		/// <summary>Disable listening for key press</summary>
		public void DisableListening()
		{
			// Removing a new delegate instance works because delegates compare equal by target and
			// method.
			keyboardHook.KeyPressed -= new EventHandler<KeyPressedEventArgs>(HookManager_ChangeKeyState);
		}

		/// <summary>Allows launching action for each specified hot key combination.</summary>
		public void EnableHotKeys()
		{
			enableHotKeys = true;
		}

		/// <summary>Forbids launching action for each specified hot key combination.</summary>
		public void DisableHotKeys()
		{
			enableHotKeys = false;
		}
		
		/// <summary>Checks combinations when key is pressed.</summary>
		public void HookManager_ChangeKeyState(object sender, KeyPressedEventArgs e)
		{
			// Walks combinations in dictionary order and stops at the first one Invoke reports
			// handled, so at most one action runs per press.
			foreach (System.Collections.Generic.KeyValuePair<HotKeysEnum, HotKeysCombination> combination in combinationList)
			{
				if (Invoke(combination.Key, e))
					break;
			}
		}
		
		/// <summary>Invokes action and/or fires MatchFound event when hot key combination matches.</summary>
		public bool Invoke(HotKeysEnum hotkeyType, KeyPressedEventArgs e)
		{
			// hotkeyType must be present in both combinationList and defaultCombinationList, since
			// both are read with indexers.
			HotKeysCombination userDefinedCombination = combinationList[hotkeyType];
			// Type is left unset; only modifiers and key take part in the match.
			HotKey key = new HotKey() { Modifiers = (int)e.Modifier, Key = (int)e.Key }; // requested key
			if (userDefinedCombination.Match(key))
			{
				if (enableHotKeys && actionList.Contains(hotkeyType))
				{
					// A local combination pressed while another process owns the foreground ends
					// the search with no action and no MatchFound.
					if (!userDefinedCombination.IsGlobal && !IsApplicationActive())
						return true;
					try
					{
						Action action = actionList.GetHotKeysAction(hotkeyType);
						if (action != null)
						{
							// When the action belongs to a WPF object and this thread lacks
							// access, the call is marshalled synchronously to that object's
							// dispatcher. Static lambdas have a null Target and are called
							// directly.
							System.Windows.Threading.DispatcherObject dispatcherObject = action.Target as System.Windows.Threading.DispatcherObject;

							if (dispatcherObject != null
								&& !dispatcherObject.CheckAccess())
							{
								dispatcherObject.Dispatcher.Invoke(action);
								Log("Hot Key {0} is executed by pressing {1} via object dispatcher", hotkeyType, combinationList[hotkeyType]);
							}
							else
							{
								action();
								Log("Hot Key {0} is executed by pressing {1} via pure call", hotkeyType, combinationList[hotkeyType]);
							}
						}
					}
					catch (Exception)
					{
					}
				}
				if (MatchFound != null)
				{
					// The label comes from the default combination; the pressed key, not the
					// stored one, is reported.
					var args = new MatchHotKeyEventArgs(defaultCombinationList[hotkeyType].ResourceKey, new HotKeysCombination(key));
					MatchFound(this, args);
				}
				return true;
			}
			return false;
		}
		
		/// <summary>Checks if defined hot key matches the current pressed key combination.</summary>
		public void CheckMatch(HotKey currentPressedKey)
		{
			// Feeds a key through the same path as a hook press.
			HookManager_ChangeKeyState(this, new KeyPressedEventArgs(currentPressedKey.Modifiers, currentPressedKey.Key));
		}

		/// <summary>Apply new combination</summary>
		public void SetCombination(HotKey key)
		{
			// Accepts three cases: both modifiers and key set; both zero, meaning an empty
			// combination; or any F1 to F12 key (112 to 123). Example: Modifiers 0 with Keys.A
			// (65) is ignored, while Modifiers 0 with F5 (116) is accepted.
			if (((key.Modifiers > 0) && (key.Key > 0)) || (key.Modifiers == 0 && key.Key == 0) || ((key.Key >= (int)Keys.F1) && (key.Key <= (int)Keys.F12)))
			{
				HotKeysCombination combination = new HotKeysCombination(key);
				if (combinationList.ContainsKey(key.Type))
					combinationList[key.Type] = combination;
				else
					combinationList.Add(key.Type, combination);

				// A failed registration is logged, but the combination stays stored.
				try
				{
					if (combination.IsGlobal)
						keyboardHook.RegisterHotKey(key.Type, combination.Modifiers, combination.Key);
					else
						AddLocalCombination(key.Type, combination);
				}
				catch (System.Exception ex)
				{
					DorlaNixLogger.LoggerInstance.LogException(ex);
				}
				try
				{
					// Replaces the user config entry with the same Type; types absent from the
					// config key set are not added.
					if (dorlanix.Config.UserConfigManager.HotKeysList.KeySet != null)
					{
						var hotKeysList = dorlanix.Config.UserConfigManager.HotKeysList.KeySet;
						int index = Array.FindIndex(hotKeysList, userKey => userKey.Type == key.Type);

						if (index != -1)
							hotKeysList[index] = key;
					}
				}
				catch (System.Exception ex)
				{
					Log("HotKeysManager:SetCombination exception " + ex.Message);
				}
			}
		}

		/// <summary>
		/// Returns new HotKey objects; clearResourceKey blanks every label in the copies.
		/// </summary>
		public dorlanix.Config.HotKey[] GetHotKeys(bool clearResourceKey = false)
		{
			return combinationList.Select((key) => new dorlanix.Config.HotKey
			{
				IsGlobal = key.Value.HotKey.IsGlobal,
				Key = key.Value.HotKey.Key,
				Modifiers = key.Value.HotKey.Modifiers,
				Type = key.Value.HotKey.Type,
				ResourceKey = clearResourceKey ? "" : key.Value.HotKey.ResourceKey
			}).ToArray();
		}

		private void Log(string message, params object[] values)
		{
			logger.LogDebug(message, values);
		}
		#region Focus
		[DllImport("user32.dll")]
		private static extern IntPtr GetForegroundWindow();

		[DllImport("user32.dll", SetLastError = true)]
		private static extern int GetWindowThreadProcessId(
			IntPtr handle,
			out int processId
			);

		/// <summary>
		/// Compares the process owning the foreground window with this process; a zero handle
		/// counts as inactive.
		/// </summary>
		public static bool IsApplicationActive()
		{
			IntPtr foregroundWindow = GetForegroundWindow();
			if (foregroundWindow == IntPtr.Zero) return false; // focused window is not on this computer?

			int pid = System.Diagnostics.Process.GetCurrentProcess().Id;

			int activeProcessId;
			GetWindowThreadProcessId(foregroundWindow, out activeProcessId);
			return (activeProcessId == pid);
		}

		#endregion

		/// <summary>
		/// LShiftKey through RMenu (160 to 165) covers left and right Shift, Control and Alt; the
		/// Windows keys sit elsewhere and are listed apart.
		/// </summary>
		public bool IsModifier(Keys key)
		{
			return  ((key >= Keys.LShiftKey) && (key <= Keys.RMenu))
				|| (key == Keys.RWin)
				|| (key == Keys.LWin);
		}
		/// <summary>Returns readable key (as <see cref="ModifierKeys">)</summary>
		public ModifierKeys ConvertToReadableModifier(Keys key)
		{
			// Example: Keys.RMenu gives ModifierKeys.Alt, and any non-modifier key gives None.
			ModifierKeys modifier = ModifierKeys.None;
			try
			{
				if (IsModifier(key))
				{
					foreach (KeyValuePair<ModifierKeys, List<Keys>> arr in mapKeysToReadable)
					{
						if (arr.Value.Any(keys => keys == key))
						{
							modifier = arr.Key;
							break;
						}
					}
				}
			}
			catch
			{
			}
			return modifier;
		}

		#region IDisposable Members

		public void Dispose()
		{
			// Releases only the hook; the shared instance stays reachable through GetInstance.
			keyboardHook.Dispose();
		}

		#endregion

		#region Instance Methods
		/// <summary>Initializes default keyboard combinations.</summary>
		protected void InitializeDefaultCombinations()
		{
			// All four defaults are global. Their resource keys feed InitializeDefaults and
			// MatchFound labels.
			defaultCombinationList = new System.Collections.Generic.Dictionary<HotKeysEnum, HotKeysCombination>
			{				
				{
					HotKeysEnum.CallAnswer, new HotKeysCombination(new HotKey()
					{
						Modifiers = (int)(ModifierKeys.Alt | ModifierKeys.Control), //alt + ctrl
						Key = (int)Keys.A,
						ResourceKey = "String_HotKeyAnswerCall",
						Type = HotKeysEnum.CallAnswer,
						IsGlobal = true
					})
				},
				{
					HotKeysEnum.CallEnd, new HotKeysCombination(new HotKey()
					{
						Modifiers = (int)(ModifierKeys.Alt | ModifierKeys.Control), //alt + ctrl
						Key = (int)Keys.E,
						ResourceKey = "String_HotKeyEndCall",
						Type = HotKeysEnum.CallEnd,
						IsGlobal = true
					})
				},
				{
					HotKeysEnum.ApplicationShowHide, new HotKeysCombination(new HotKey()
					{
						Modifiers = (int)ModifierKeys.Alt,
						Key = (int)Keys.Y,
						ResourceKey = "String_HotKeyApplicationShowHide",
						Type = HotKeysEnum.ApplicationShowHide,
						IsGlobal = true
					})
				},
				{
					HotKeysEnum.CallFromClipboard, new HotKeysCombination(new HotKey()
					{
						Modifiers = (int)ModifierKeys.Alt,
						Key = (int)Keys.W,
						ResourceKey = "String_HotKeyCallFromClipboard",
						Type = HotKeysEnum.CallFromClipboard,
						IsGlobal = true
					})
				},
			};
		}
		#endregion
	}
}
