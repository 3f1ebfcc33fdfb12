// Stand-in for the site's database: one in-memory list per stored model, filled only through the
// stand-in's own routes (or by a test that puts items there).
using System.Collections;
using System.Collections.Concurrent;

namespace ApiServer;

public class Store
{
    private readonly Dictionary<string, IList> _lists = [];
    private readonly ConcurrentDictionary<string, int> _lastIds = [];

    /// <summary>
    /// The list of one model; a name keeps apart two lists of the same model (e.g. Rush cards).
    /// </summary>
    public List<T> Of<T>(string name = null)
    {
        lock (_lists)
        {
            var key = name ?? typeof(T).Name;
            if (!_lists.TryGetValue(key, out var list))
            {
                _lists[key] = list = new List<T>();
            }
            return (List<T>)list;
        }
    }

    /// <summary>
    /// Stores the item with the next Id of its list and answers it; as a database identity, an Id
    /// once given is not given again, even when its item is deleted.
    /// </summary>
    public T Add<T>(T item, string name = null)
    {
        var list = Of<T>(name);
        lock (list)
        {
            typeof(T).GetProperty("Id").SetValue(item, _lastIds.AddOrUpdate(name ?? typeof(T).Name, 1, (_, last) => last + 1));
            list.Add(item);
        }
        return item;
    }

    /// <summary>
    /// Keeps an item that has no Id (a message, a report).
    /// </summary>
    public T Keep<T>(T item, string name = null)
    {
        var list = Of<T>(name);
        lock (list)
        {
            list.Add(item);
        }
        return item;
    }

    /// <summary>
    /// Replaces the stored item of the same Id; 404 when there is none.
    /// </summary>
    public IResult Edit<T>(T item, string name = null)
    {
        var list = Of<T>(name);
        lock (list)
        {
            var index = list.FindIndex(x => IdOf(x) == IdOf(item));
            if (index < 0)
            {
                return Results.NotFound();
            }
            list[index] = item;
        }
        return Results.Ok();
    }

    public IResult Delete<T>(T item, string name = null)
    {
        var list = Of<T>(name);
        lock (list)
        {
            return list.RemoveAll(x => IdOf(x) == IdOf(item)) > 0 ? Results.Ok() : Results.NotFound();
        }
    }

    public List<T> Where<T>(Func<T, bool> match, string name = null)
    {
        var list = Of<T>(name);
        lock (list)
        {
            return list.Where(match).ToList();
        }
    }

    /// <summary>
    /// The first stored item that matches, or null.
    /// </summary>
    public T Find<T>(Func<T, bool> match, string name = null) where T : class
    {
        return Where(match, name).FirstOrDefault();
    }

    /// <summary>
    /// A Single/ById/ByName answer: the item, or 404 when there is none.
    /// </summary>
    public IResult Single<T>(Func<T, bool> match, string name = null) where T : class
    {
        var item = Find(match, name);
        return item is null ? Results.NotFound() : Results.Ok(item);
    }

    private static int IdOf<T>(T item)
    {
        return (int)typeof(T).GetProperty("Id").GetValue(item);
    }
}
