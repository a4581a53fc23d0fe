/*
 * Latching flag: repeated requests collapse into one, and Consume reports it once and then clears
 * it.
 */
namespace Normerix.Requests
{
    public class RequestHandler
    {
        public bool IsRequested { get; private set; }

        public void Request() => IsRequested = true;

        public bool Consume()
        {
            bool result = IsRequested;
            IsRequested = false;
            return result;
        }

        public void Reset() => IsRequested = false;
    }
}
