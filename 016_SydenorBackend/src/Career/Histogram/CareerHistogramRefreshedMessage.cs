/*
 * Message payload carrying a career histogram, whose settable property lets receivers replace it
 * later.
 */
namespace Sydenor.Backend.Career.Histogram
{
    public class CareerHistogramRefreshedMessage
    {
        public CareerHistogramData Histogram { get; set; }

        public CareerHistogramRefreshedMessage(CareerHistogramData histogram)
        {
            this.Histogram = histogram;
        }
    }
}
