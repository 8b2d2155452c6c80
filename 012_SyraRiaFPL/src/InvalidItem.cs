using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace SyraRia.FPL
{
    /// <summary>The items that InvalidItemsDisplayDialog lists (its XAML's object provider builds it).</summary>
    public class InvalidItem : ObservableCollection<string>
    {
        public void SetUnlockedItemPanelData(List<string> lststrItems)
        {
            Clear();
            lststrItems.ForEach(Add);
        }
    }
}
