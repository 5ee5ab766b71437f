/*
 * Holds the store product identifier that a product enum value maps to.
 */
using UnityEngine;

public class ProductInfo
{
	public ProductInfo(string productId)
	{
		this.ProductId = productId;
	}

	public string ProductId
	{
		get; set;
	}

}
