using MovieModel.Model.Common;

namespace MovieModel.Model
{
    /// <summary>
    /// A plain named item, offered as suggestions by the MSTBTest window.
    /// </summary>
    public class TestableItem : DefaultImageMovieItem<TestableItem>
    {
        public TestableItem()
        {
        }

        public TestableItem(int id, string name)
        {
            Id = id;
            Name = name;
        }
    }
}
