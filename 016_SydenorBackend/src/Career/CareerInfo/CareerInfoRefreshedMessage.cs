/*
 * Wraps one career info object as a message payload, keeping the given reference without copying
 * it.
 */
namespace Sydenor.Backend.Career.CareerInfo
{
    public class CareerInfoRefreshedMessage
    {
        public readonly CareerInfoData careerInfo;
        public CareerInfoRefreshedMessage(CareerInfoData careerInfo)
        {
            this.careerInfo = careerInfo;
        }
    }
}
