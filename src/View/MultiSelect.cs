using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;

namespace PELVORIO.Plugins.UfpSettleFlowDetail.HT.View
{
    /// <summary>
    /// A ListBox with multiple selection over a model's list property: the view shows the model's list
    /// when it loads, and each change of selection hands the selected items to the model.
    /// </summary>
    internal static class MultiSelect
    {
        public static void Show<T>(ListBox listBox, IEnumerable<T> selected)
        {
            // Copied first: clearing the selection below already hands an empty list to the model.
            var items = selected?.ToList() ?? new List<T>();
            listBox.SelectedItems.Clear();
            foreach (var item in items)
            {
                listBox.SelectedItems.Add(item);
            }
        }

        public static List<T> Selected<T>(ListBox listBox)
        {
            return listBox.SelectedItems.Cast<T>().ToList();
        }
    }
}
