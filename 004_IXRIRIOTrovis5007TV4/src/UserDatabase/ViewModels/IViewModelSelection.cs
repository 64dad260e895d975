namespace IXRIRIO.Trovis5007_TV4.UserDatabase.ViewModels
{
    /// <summary>
    /// A list view model that can select the row of an item.
    /// </summary>
    public interface IViewModelSelection
    {
        /// <summary>
        /// Selects the view model of the item, or none.
        /// </summary>
        void SelectViewModelOfItem(object a_item);
    }
}
