/*
 * A typed list of glassBarItem that ties each stored item to the owning bar and repaints the bar
 * on change. Add and the indexer setter assign Owner before storing, which sizes the item from the
 * owner's renderer.
 */
using System;
using System.Collections;


namespace dwmGlassBar
{   
    [Serializable()]
    public class glassBarItemCollection : CollectionBase {

        public glassBar _owner;

        public glassBarItemCollection(glassBar owner)
            : base() {
            _owner = owner;
        }
       

        public glassBarItem this[int index] {
            get {
                // Returns null only for an empty list; an out-of-range index on a non-empty list
                // throws.
                if (List.Count > 0) {
                    return (glassBarItem)List[index];
                }
                
                return null;
            }
            set {
                // Compares references, so assigning the same item again does nothing.
                if (List[index] != value) {
                    value.Owner = _owner;
                    List[index] = value;
                    AlertChanged();
                }
            }
        }

        public int Add(glassBarItem item) {
            // A null item is rejected before anything changes.
            if (item == null) {
                throw new ArgumentNullException("item");
            }

            item.Owner = _owner;

            int index = List.Add(item);

            // Raises the insert-complete hook with the new index, then repaints the whole bar.
            OnAddItem(index, item);
            return index;
        }

     

        public void Remove(glassBarItem item) {
            List.Remove(item);

            AlertChanged();
        }

     

        private void AlertChanged() {
            if (_owner != null) {
                _owner.Invalidate();
            }
        }
        
        private void OnAddItem(int index, object value) {
            OnInsertComplete(index, value);
            AlertChanged();
        }

        private void OnRemoveItem(int index, object value) {            
            OnRemoveComplete(index, value);
            AlertChanged();
        }
    }
}
