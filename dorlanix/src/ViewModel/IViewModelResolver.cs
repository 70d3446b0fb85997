namespace dorlanix.ViewModel
{
    /// <summary>
    /// Gives the view model of a name to the <see cref="ViewModelLocator"/>.
    /// </summary>
    public interface IViewModelResolver
    {
        object Resolve(string name);
    }
}
