/*
 * Holds one in-app purchase result: its identifier and purchase state.
 */
using UnityEngine;

public class InAppResult
{
	public string identifier;
	public PurchaseState purchaseState;
}
