namespace dorlanix.ViewModel
{
    /// <summary>
    /// View model of the audio codecs page, which shows no settings of its own.
    /// </summary>
    public class UserControlSettingsAudioCodecsViewModel : ViewModelBase
    {
    }
}
