namespace MovieModel.Model
{
    /// <summary>
    /// Stored by name in movies.json.
    /// </summary>
    public enum Role
    {
        Actor
    }
}
