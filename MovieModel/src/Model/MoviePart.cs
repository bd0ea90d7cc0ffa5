namespace MovieModel.Model
{
    /// <summary>
    /// A person's part in a movie.
    /// </summary>
    public class MoviePart
    {
        public Person Person { get; private set; }
        public Role Role { get; private set; }

        public MoviePart(Person person, Role role, Movie movie)
        {
            Person = person;
            Role = role;
        }
    }
}
