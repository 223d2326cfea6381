using System.Collections.ObjectModel;
using System.Linq;
using LumosLIB.Kernel;

namespace LumosLIB.Tools.Collections
{
    /// <summary>
    /// A list that reports every change through ListChanged: the kind of change and the items
    /// with their index (a replaced item comes with its old value first, then the new one).
    /// </summary>
    public class ChangeEventList<T> : Collection<T>
    {
        public event ListChanged<T> ListChanged;

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            ListChanged?.Invoke(this, EListChangeType.ADD, new ListChangedItem<T>(index, item));
        }

        protected override void RemoveItem(int index)
        {
            T item = this[index];
            base.RemoveItem(index);
            ListChanged?.Invoke(this, EListChangeType.REMOVE, new ListChangedItem<T>(index, item));
        }

        protected override void SetItem(int index, T item)
        {
            T old = this[index];
            base.SetItem(index, item);
            ListChanged?.Invoke(this, EListChangeType.REPLACE, new ListChangedItem<T>(index, old), new ListChangedItem<T>(index, item));
        }

        protected override void ClearItems()
        {
            var items = this.Select((item, i) => new ListChangedItem<T>(i, item)).ToArray();
            base.ClearItems();
            ListChanged?.Invoke(this, EListChangeType.CLEAR, items);
        }
    }
}
