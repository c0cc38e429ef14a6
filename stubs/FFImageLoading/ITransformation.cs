// Stands in for FFImageLoading's ITransformation (a change applied to a loaded image).
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
    }
}
