// Stand-in for Unity IAP's IDs (UnityEngine.Purchasing): a product's id per store, filled with a
// collection initializer of { storeSpecificId, storeName } pairs.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class IDs : IEnumerable<KeyValuePair<string, string>>
    {
        readonly Dictionary<string, string> idByStore = new Dictionary<string, string>();

        public void Add(string id, string store)
        {
            idByStore[store] = id;
        }

        internal bool TryGet(string store, out string id)
        {
            return idByStore.TryGetValue(store, out id);
        }

        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            return idByStore.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
