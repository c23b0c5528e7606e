using System.Threading.Tasks;
using SQLite;

namespace TelviLix.Models
{
    /// <summary>
    /// A row of the local store: its key as text, and how it saves itself. fromRemote is true when
    /// the row comes from the server, so that local-only values are kept.
    /// </summary>
    public interface IBaseModel
    {
        string Uuid { get; }

        Task UpsertAsync(SQLiteAsyncConnection conn, bool fromRemote);
    }
}
