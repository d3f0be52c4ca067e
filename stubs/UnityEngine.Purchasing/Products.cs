// Stand-in for Unity IAP (UnityEngine.Purchasing): products, their definitions and store metadata.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
    public class ProductDefinition
    {
        public ProductDefinition(string id, string storeSpecificId, ProductType type)
        {
            this.id = id;
            this.storeSpecificId = storeSpecificId;
            this.type = type;
        }

        public string id { get; private set; }
        public string storeSpecificId { get; private set; }
        public ProductType type { get; private set; }
    }

    // No store answers, so there is no price: 0 and empty strings.
    public class ProductMetadata
    {
        public decimal localizedPrice { get { return 0m; } }
        public string localizedPriceString { get { return string.Empty; } }
        public string isoCurrencyCode { get { return string.Empty; } }
    }

    /// <summary>
    /// Unlike Unity IAP's Product, this one has no receipt, transactionID or hasReceipt.
    /// </summary>
    public class Product
    {
        internal Product(ProductDefinition definition)
        {
            this.definition = definition;
            metadata = new ProductMetadata();
        }

        public ProductDefinition definition { get; private set; }
        public ProductMetadata metadata { get; private set; }
        // Every configured product is offered, so a purchase reaches InitiatePurchase and fails there.
        public bool availableToPurchase { get { return true; } }
    }

    public class ProductCollection
    {
        private readonly Product[] products;

        internal ProductCollection(Product[] products)
        {
            this.products = products;
        }

        public Product[] all { get { return products; } }

        public Product WithID(string id)
        {
            foreach (Product product in products)
            {
                if (product.definition.id == id)
                    return product;
            }
            return null;
        }
    }

    public class PurchaseEventArgs
    {
        internal PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }

        public Product purchasedProduct { get; private set; }
    }
}
