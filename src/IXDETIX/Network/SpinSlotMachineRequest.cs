/*
 * Authenticated REST request for one slot machine spin; it adds the machine id and the respin flag
 * to the base URL parameters.
 */
namespace IXDETIX.Network
{
    public class SpinSlotMachineRequest : RequestWithAccessToken<SlotMachineSpinResponse, ErrorResponse>
    {
        protected int id;
        protected bool respin;

        public SpinSlotMachineRequest(string url, string httpMethod, float timeOut, System.Action<SlotMachineSpinResponse, ErrorResponse> callback, GetAccessTokenDelegate getAccessToken, int id, bool respin)
            : base(url, httpMethod, timeOut, callback, getAccessToken)
        {
            this.id = id;
            this.respin = respin;
        }

        protected override string GetURLParams()
        {
            // These are appended after the base parameters. The bool prints as True or False,
            // giving for example "&id=3&respin=False".
            return string.Format("{0}&id={1}&respin={2}", base.GetURLParams(), id, respin);
        }
    }
}
