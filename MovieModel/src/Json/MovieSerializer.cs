/*
 * Converts collections of movies, people, tags and companies to and from JSON documents of the
 * form {"name": [ {...}, ... ]}. Saving builds each object from the shared Id/Name/SearchMatches
 * properties, then image paths when the item implements IImageItem, then any type-specific
 * properties. Parsing reads the named array back into a dictionary keyed by Id. For movies it
 * resolves company, tag and person ids through the Manager's dictionaries. Both directions close
 * the writer or reader they are given.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using KewlStuff.Extensions;
using MovieModel.Common;
using MovieModel.Model;
using MovieModel.Model.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace MovieModel.Json
{
    public class MovieSerializer
    {
        public void SaveMovies(TextWriter writer, IEnumerable<Movie> movies)
        {
            SaveCommon(writer, "movies", movies, MovieProperties);
        }

        public void SavePeople(TextWriter writer, IEnumerable<Person> people)
        {
            SaveCommon(writer, "people", people);
        }

        public void SaveTags(TextWriter writer, IEnumerable<Tag> tags)
        {
            SaveCommon(writer, "tags", tags);
        }

        public void SaveCompanies(TextWriter writer, IEnumerable<Company> companies)
        {
            SaveCommon(writer, "companies", companies);
        }

        private static IEnumerable<JProperty> CommonProperties<T>(T i) where T : MovieItem<T>, new()
        {
            // SearchMatches is always written as an array, even when the item has none.
            var t = new[]
            {
                new JProperty("Id", i.Id),
                new JProperty("Name", i.Name),
                new JProperty("SearchMatches", ToJArray(i.SearchMatches))
            }.AsEnumerable();
            // The image check here uses the IImageItem interface, while loading relies on the
            // ImageMovieItem<T> base class.
            if (i is IImageItem)
                t = t.Union(new[]
                {
                    new JProperty("ThumbnailLocation", ((IImageItem) i).ThumbnailLocation),
                    new JProperty("ImageLocation", ((IImageItem) i).ImageLocation)
                });
            return t;
        }

        public void SaveCommon<T>(TextWriter writer, string name, IEnumerable<T> items,
            Func<T, IEnumerable<JProperty>> itemProperties = null) where T : MovieItem<T>, new()
        {
            if (itemProperties == null)
                itemProperties = i => new JProperty[0];
            var jsonObjects = items.Select(i => new JObject(CommonProperties(i).Union(itemProperties(i))));
            var root = new JObject(new JProperty(name, ToJArray(jsonObjects)));
            var serializer = new JsonSerializer();
            serializer.Serialize(writer, root);
            // Closes the caller's writer, so nothing more can be written to it after a save.
            writer.Close();
        }

        private static JArray ToJArray<T>(IEnumerable<T> list)
        {
            // A null list becomes an empty array, e.g. SearchMatches == null is written as
            // "SearchMatches": [].
            return list == null ? new JArray() : new JArray(list);
        }

        private static JArray ToJArray<T, TR>(IEnumerable<T> list, Func<T, TR> mutator)
        {
            // Each element is mapped before being stored, e.g. a movie's Companies become an array
            // of their integer ids.
            return list == null ? new JArray() : new JArray(list.Select(mutator));
        }

        public IDictionary<int, Movie> ParseMovies(TextReader reader, Manager manager)
        {
            return ParseItems<Movie>(reader, "movies", (movie, json) => AddMovieFields(movie, json, manager));
        }

        public IDictionary<int, Person> ParsePeople(TextReader reader)
        {
            return ParseItems<Person>(reader, "people", null);
        }

        public IDictionary<int, Company> ParseCompanies(TextReader reader)
        {
            return ParseItems<Company>(reader, "companies", null);
        }

        public IDictionary<int, Tag> ParseTags(TextReader reader)
        {
            return ParseItems<Tag>(reader, "tags", null);
        }

        private static IEnumerable<JProperty> MovieProperties(Movie movie)
        {
            return new[]
            {
                new JProperty("MovieFile", movie.MovieFile.FullName),
                new JProperty("Runtime", movie.Runtime),
                new JProperty("Year", movie.Year),
                new JProperty("Description", movie.Description),
                new JProperty("Companies", ToJArray(movie.Companies, c => c.Id)),
                new JProperty("Tags", ToJArray(movie.Tags, t => t.Id)),
                new JProperty("MovieParts", ToJArray(movie.People, p => new JObject(
                    new JProperty("Person", p.Person.Id),
                    new JProperty("Role", Enum.GetName(typeof(Role), p.Role)))))
            };
        }

        private static void AddMovieFields(Movie movie, JToken json, Manager manager)
        {
            var companiesArray = json["Companies"] as JArray;
            if (companiesArray != null)
                movie.Companies = companiesArray.Select(c => manager.Companies[c.Value<int>()]);
            var people = json["MovieParts"];
            if (people != null)
                movie.People = people.Select(p => new MoviePart(manager.People[p["Person"].Value<int>()],
                    (Role) Enum.Parse(typeof(Role), p["Role"].Value<string>()), movie));
            // A JSON null here gives a null Runtime rather than an error.
            movie.Runtime = json["Runtime"].Value<int?>();
            movie.Year = json["Year"].Value<int?>();
            movie.Description = json["Description"].SafeValue<string>();
            movie.MovieFile = new FileInfo(json["MovieFile"].Value<string>());
            var jsonTags = json["Tags"] as JArray;
            if (jsonTags != null)
                movie.Tags = jsonTags.Select(t => manager.Tags[t.Value<int>()]);
        }

        private static IDictionary<int, T> ParseItems<T>(TextReader textReader, string name,
            Action<T, JToken> loadFields) where T : MovieItem<T>, new()
        {
            // Disposes the caller's reader once parsing finishes or fails.
            using (textReader)
            {
                JObject rootObject;
                try
                {
                    rootObject = JToken.ReadFrom(new JsonTextReader(textReader)) as JObject;
                }
                catch (JsonReaderException e)
                {
                    // Wraps parser errors so they carry the collection name, e.g. "Malformed tags:
                    // invalid json: ...".
                    throw new UserFriendlyException("Malformed " + name + ": invalid json: " + e.Message);
                }
                // A top-level array or scalar fails the cast and reaches this check.
                if (rootObject == null)
                    throw new UserFriendlyException("Malformed " + name + ": No root object");
                var jsonItems = rootObject[name] as JArray;
                if (jsonItems == null)
                    throw new UserFriendlyException("Malformed " + name + ": no \"" + name + "\" array");
                var items = new Dictionary<int, T>();
                foreach (var ij in jsonItems)
                {
                    var json = ij as JObject;
                    if (json == null)
                        throw new UserFriendlyException("Malformed " + name + ": non-object found in \"" + name +
                                                        "\" array");
                    // Any failure inside this block, including the missing-Id error below, is
                    // rewrapped with the offending object's JSON text appended.
                    try
                    {
                        if (json["Id"] == null)
                            throw new UserFriendlyException("Malformed " + name + ": Item missing Id");
                        var id = json["Id"].Value<int>();
                        var item = new T {Id = id};
                        LoadCommonFields(item, json, name);
                        if (loadFields != null)
                            loadFields(item, json);
                        // A repeated Id overwrites the earlier entry, so the last object with that
                        // Id wins.
                        items[id] = item;
                    }
                    catch (Exception e)
                    {
                        throw new
                            UserFriendlyException("Malformed " + name + ": Object not parseable (" + e.Message + "): " +
                                                  json, e);
                    }
                }
                return items;
            }
        }

        private static void LoadCommonFields<T>(MovieItem<T> item, JObject jsonObject, string name)
            where T : MovieItem<T>, new()
        {
            item.Name = jsonObject["Name"].SafeValue<string>();
            // Name is the only common field that must be present. SearchMatches and the image
            // paths may be absent.
            if (item.Name == null)
                throw new UserFriendlyException("Malformed " + name + " [" + item.Id + "] : Missing name");
            var jsonMatches = jsonObject["SearchMatches"];
            if (jsonMatches != null)
                item.SearchMatches = jsonMatches.Select(t => t.Value<string>());

            var iitem = item as ImageMovieItem<T>;
            // Items not derived from ImageMovieItem<T> stop here and get no image paths.
            if (iitem == null) return;
            iitem.ImageLocation = jsonObject["ImageLocation"].SafeValue<string>();
            iitem.ThumbnailLocation = jsonObject["ThumbnailLocation"].SafeValue<string>();
        }
    }
}
