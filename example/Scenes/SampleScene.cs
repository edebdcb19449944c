// The SampleScene: the 2D prototype the pre-alpha menu opens. Its content is not among the files, so it is empty.
namespace CwtD.Example
{
    public static partial class Scenes
    {
        public static void BuildSampleScene()
        {
        }
    }
}
