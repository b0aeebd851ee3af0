// Stand-in for the app store's billing service (the native purchase plugin), which cannot be had here:
// nothing is bought for real, every purchase is answered unpaid. Only a test's own call sets AnswerPaid.
namespace Billing
{
    public static class Store
    {
        public static bool AnswerPaid;

        /// <summary>True when the purchase of that product was paid.</summary>
        public static bool Purchase(string productId)
        {
            System.Console.Error.WriteLine("[Store] " + productId + (AnswerPaid ? " paid" : " unpaid"));
            return AnswerPaid;
        }
    }
}
