/// <summary>
/// The gallery's grid: its cells lie cellWidth apart, and GalleryController slides it by that
/// much per picture.
/// </summary>
public class MyUIGrid : UIGrid
{
}
