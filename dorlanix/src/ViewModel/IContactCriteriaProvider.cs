using dorlanix.Info.Contacts;

namespace dorlanix.ViewModel
{
    /// <summary>
    /// Decides which contacts a contact picker offers.
    /// </summary>
    public interface IContactCriteriaProvider
    {
        bool CanSelectContact(Contact contact);
    }
}
