// Stands in for Android's Drawable (something that can be drawn).
namespace Android.Graphics.Drawables
{
    public class Drawable
    {
    }
}
