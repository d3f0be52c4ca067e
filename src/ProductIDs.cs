/// <summary>
/// Product names, including sale variants and a test purchase; product_1 is zero.
/// </summary>
public enum ProductIDs
{
	product_1,
	product_2,
	product_3,
	product_4,
	product_5,
	product_sale_1,
    product_sale_2,
    product_sale_3,
    product_sale_4,
    test_purchase_1
}
