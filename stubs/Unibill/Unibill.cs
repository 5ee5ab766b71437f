// Stand-in for the Unibill billing plug-in: the types of its Unibill namespace.
namespace Unibill
{
    public class PurchaseEvent
    {
        internal PurchaseEvent(PurchasableItem purchasedItem)
        {
            PurchasedItem = purchasedItem;
        }

        public PurchasableItem PurchasedItem { get; }
    }

    /// <summary>A product given to Unibiller.Initialise; the stand-in reads nothing from it.</summary>
    public class ProductDefinition
    {
    }
}
