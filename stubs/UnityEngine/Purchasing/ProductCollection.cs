// Stands in for Unity IAP (UnityEngine.Purchasing), the store (billing) interface. The store
// behind it answers UNPAID: see StandardPurchasingModule.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public class ProductCollection
    {
        private readonly Product[] m_products;

        internal ProductCollection(Product[] products)
        {
            m_products = products;
        }

        public HashSet<Product> set { get { return new HashSet<Product>(m_products); } }

        public Product[] all { get { return m_products; } }

        public Product WithID(string id)
        {
            return m_products.FirstOrDefault(p => p.definition.id == id);
        }

        public Product WithStoreSpecificID(string id)
        {
            return m_products.FirstOrDefault(p => p.definition.storeSpecificId == id);
        }
    }
}
