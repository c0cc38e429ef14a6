// Stands in for FFImageLoading's CircleTransformation (crops an image to a circle).
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
    }
}
