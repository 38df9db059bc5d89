/*
 * Contract for a request that is started by Execute and halted by Stop.
 */
namespace TELBEVEX.Network
{
    public interface IRequest
    {
        void Execute();
        void Stop();
    }
}
