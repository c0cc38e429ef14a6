// Stands in for Plugin.Media's MediaFile (a picked photo on the phone).
namespace Plugin.Media.Abstractions
{
    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
