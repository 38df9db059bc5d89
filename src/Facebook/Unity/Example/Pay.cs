/*
 * Draws a product text field and a button that sends FB.Canvas.Pay for that product, with action
 * "purchaseitem" and quantity 1. The remaining optional arguments are null, and the result goes to
 * HandleResult.
 */
namespace Facebook.Unity.Example
{
    using UnityEngine;

    internal class Pay : MenuBase
    {
        private string payProduct = string.Empty;

        protected override void GetGui()
        {
            // Passing by ref lets the typed text update the field on each GUI pass.
            this.LabelAndTextField("Product: ", ref this.payProduct);

            if (this.Button("Call Pay"))
            {
                this.CallFBPay();
            }

            GUILayout.Space(10f);
        }

        private void CallFBPay()
        {
            FB.Canvas.Pay(
                this.payProduct,
                "purchaseitem",
                1,
                null,
                null,
                null,
                null, 
                null,
                this.HandleResult);
        }
    }
}
