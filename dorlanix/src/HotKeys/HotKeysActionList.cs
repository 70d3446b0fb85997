using System;
using System.Collections.Generic;
using System.Windows;
using dorlanix.Config;

namespace dorlanix.HotKeys
{
    /// <summary>
    /// This class helps manage global hotkeys. Basically, it maps hotkeys to
    /// actions. Each time the hotkey is registered, it pushes the given action
    /// into a pool (a list). By pulling actions out reversely,
    /// we can implement the priority of hotkeys.
    /// 
    /// This class was designed to be a singleton but it becomes not necessary since
    /// we only have one windowLaunchPad. If we need to reuse it in other window,
    /// we need to instantiate a seperated instance for that window. 
    /// </summary>
    public class HotKeysActionList
    {
        /// <summary>
        /// All the definitions of the actions pool
        /// </summary>
        Dictionary<HotKeysEnum, List<Action>> actions = new Dictionary<HotKeysEnum, List<Action>>();

        private object dictionaryLock = new object();

        /// <summary>
        /// Append the action to the pool of the given type of certain hotkey
        /// </summary>
        /// <param name="hotkeyType">Type of hotkey</param>
        /// <param name="action">action to be added into the pool</param>
        public void AddHotKeyAction(HotKeysEnum hotkeyType, Action action)
        {
            if (action != null)
            {
                lock (dictionaryLock)
                {
                    // An existing action is not added twice, so re-registering the same delegate
                    // does not raise it to the top of the priority order.
                    if (Contains(hotkeyType))
                    {
                        List<Action> list = actions[hotkeyType];
                        if (!list.Contains(action))
                            list.Add(action);
                    }
                    else
                    {
                        // A hotkey key exists only while its list holds at least one action.
                        actions.Add(hotkeyType, new List<Action>() { action });
                    }
                }
            }
        }
        
        /// <summary>
        /// Remove the action from the pool of the given type of certain hotkey
        /// </summary>
        /// <param name="hotkeyType">Type of hotkey </param>
        /// <param name="action">action to be removed into the pool</param>
        public void RemoveHotKeyAction(HotKeysEnum hotkeyType, Action action)
        {
            // This check runs outside the lock, so a concurrent add for the same hotkey can race
            // with the removal.
            if (action!=null && actions.ContainsKey(hotkeyType))
            {
                lock (dictionaryLock)
                {
                    List<Action> list = actions[hotkeyType];
                    list.Remove(action);
                    // Dropping the emptied list keeps Contains true only for hotkeys that still
                    // have an action.
                    if (list.Count == 0)
                        RemoveHotKeyAction(hotkeyType);
                }
            }
        }

        /// <summary>
        /// Remove all the actions from the pool of the given type of certain hotkey
        /// </summary>
        public void RemoveHotKeyAction(HotKeysEnum hotkeyType)
        {
            lock (dictionaryLock)
            {
                actions.Remove(hotkeyType);
            }
        }

        /// <summary>
        /// Reads the dictionary without taking the lock.
        /// </summary>
        public bool Contains(HotKeysEnum hotkeyType)
        {
            return actions.ContainsKey(hotkeyType);
        }

        /// <summary>
        /// This function get the latest added action for the given hotkey type
        /// </summary>
        public Action GetHotKeysAction(HotKeysEnum hotkeyType)
        {
            if (Contains(hotkeyType))
            {
                List<Action> list = actions[hotkeyType];
                if (list.Count > 0)
                {
                    return list[list.Count - 1];
                }
            }
            // Returns null when nothing is registered for the hotkey, so callers must check before
            // invoking.
            return null;
        }
    }

}
