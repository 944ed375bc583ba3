/*
 * Generic wrapper over one named collection in a LiteDB file. Every operation except
 * DisposeDatabase goes through SafeExecute, so failures are logged and turned into default values
 * instead of exceptions. Writes therefore report failure as false, single reads as null and counts
 * as 0, while sequence reads substitute an empty array for null. Ordering comes from a
 * DescendingOrderFieldAttribute on T, read by reflection on each ordered query. The LiteDatabase
 * itself is opened on the first use of Database or of any collection call.
 */
using LiteDB;
using System.Linq.Expressions;
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using System.Reflection;

namespace ThreatProtectionService.Infrastructure.LocalDatabase
{
    public class LiteDb<T> where T : LiteDbItem
    {
        private readonly ILogger _log;
        private readonly string _databaseName;
        private readonly Lazy<LiteDatabase> _database;

        public LiteDb(ConnectionString connectionString, string dataBaseName, ILogger log)
        {
            _log = log;
            _databaseName = dataBaseName;
            // Lazy initialization should be safe for multi-threaded access due to default LazyThreadSafetyMode.ExecutionAndPublication
            _database = new Lazy<LiteDatabase>(() => new LiteDatabase(connectionString));
        }

        public LiteDatabase Database => _database.Value;

        public bool Add(T item)
        {
            return SafeExecute<bool>(() =>
            {
                Collection.Insert(item);
                return true;
            });
        }

        public bool Update(T item)
        {
            return SafeExecute<bool>(() =>
            {
                // The found or not-found result of Update is discarded, so updating an Id that
                // does not exist still returns true; only a thrown exception yields false.
                _ = Collection.Update(item);

                return true;
            });
        }

        public bool Upsert(T item)
        {
            return SafeExecute<bool>(() =>
            {
                _ = Collection.Upsert(item);

                return true;
            });
        }

        public T Get(Guid id)
        {
            return SafeExecute(() =>
            {
                // Null both when no document has this Id and when the lookup fails.
                return Collection.FindById(id);
            });
        }

        /// <summary>
        /// Fetches ordered list of required type objects
        /// </summary>
        public T[] GetList(int limit, int skip = 0)
        {
            return SafeExecute(() =>
            {
                // Without the attribute, records come back in the collection's natural order; skip
                // and limit apply after ordering.
                var orderAttribute = typeof(T).GetCustomAttribute<DescendingOrderFieldAttribute>();
                var query = orderAttribute == null ? Query.All() : Query.All(orderAttribute.NameOfOrderField, Query.Descending);

                return Collection.Find(query, skip, limit).ToArray();
            });
        }

        // Creating a query on the fly is easier when using filters as query can be constructed from any string on its properties.
        // This reduces code for retrieval of items based on properties. Ex query might be BsonValue primitives, 2 dimensional structures, 3 dimesional structures, BsonArray, BsonDocument.
        internal IEnumerable<T> GetFilteredList(string field, object value)
        {
            return SafeExecute(() => Collection.Find(Query.EQ(field, new BsonValue(value)), 0, int.MaxValue)) ?? Array.Empty<T>();
        }

        /// <summary>
        /// Fast iterator for all objects of same type with no ordering
        /// </summary>
        /// <returns></returns>
        public IEnumerable<T> GetIEnumerable()
        {
            return SafeExecute(() =>
            {
                // SafeExecute covers only obtaining the sequence; any work deferred until the
                // caller enumerates it runs outside the catch.
                return Collection.FindAll();
            }) ?? Array.Empty<T>();
        }

        public IEnumerable<T> GetIEnumerableFiltered(Func<T, bool> filter, int limit = int.MaxValue, int skip = 0)
        {
            return SafeExecute(() =>
            {
                // ToArray forces the full read, filtering and paging inside SafeExecute, so errors
                // here are caught; the filter runs in memory over every stored record.
                return GetIEnumerableOrdered().Where(filter).Skip(skip).Take(limit).ToArray();
            }) ?? Array.Empty<T>();
        }

        /// <summary>
        /// Fetches ordered list of required type objects
        /// </summary>
        public IEnumerable<T> GetIEnumerableOrdered()
        {
            return SafeExecute(() =>
            {
                var orderAttribute = typeof(T).GetCustomAttribute<DescendingOrderFieldAttribute>();
                var query = orderAttribute == null ? Query.All() : Query.All(orderAttribute.NameOfOrderField, Query.Descending);

                return Collection.Find(query, 0, Int32.MaxValue);
            }) ?? Array.Empty<T>();
        }

        public int GetFilteredListCount(string field, object value)
        {
            // Returns 0 on failure, which cannot be told apart from no matching documents.
            return SafeExecute(() => Collection.Count(Query.EQ(field, new BsonValue(value))));
        }

        public IEnumerable<T> GetByDateRange(string field, DateTime from, DateTime to)
        {
            return SafeExecute(() =>
            {
                // Bounds are converted to UTC ticks to match the Int64 tick storage registered for
                // DateTime. ToUniversalTime treats a DateTime of Unspecified kind as local.
                BsonValue fromTicksBson = new BsonValue(from.ToUniversalTime().Ticks);
                BsonValue toTicksBson = new BsonValue(to.ToUniversalTime().Ticks);
                return Collection.Find(Query.Between(field, fromTicksBson, toTicksBson), 0, Int32.MaxValue);
            }) ?? Array.Empty<T>();
        }
        public void Delete(Guid id)
        {
            // The Delete result is discarded, so a missing Id and a failed delete both pass
            // without notice apart from the error log.
            SafeExecute(() =>
            {
                return Collection.Delete(id);
            });
        }

        public void DeleteWhere(Expression<Func<T, bool>> filter)
        {
            SafeExecute(() =>
            {
                return Collection.DeleteMany(filter);
            });
        }

        public void DisposeDatabase()
        {
            // Errors here propagate because the call is not wrapped in SafeExecute. The call opens
            // the database first if nothing has used it yet, and the Lazy keeps the disposed
            // instance afterwards.
            Database.Dispose();
        }

        /// <summary>
        /// Looked up by name on every call, so all operations use the collection named at
        /// construction.
        /// </summary>
        private ILiteCollection<T> Collection => Database.GetCollection<T>(_databaseName);

        /// <summary>
        /// Exceptionless automation for error handling
        /// </summary>
        private TResult? SafeExecute<TResult>(Func<TResult> action)
        {
            // Catches every exception type. The default is false for bool, 0 for int and null for
            // references, and callers use these values as the failure signal.
            try
            {
                return action.Invoke();
            }
            catch (Exception e)
            {
                _log.LogError(e, "Failed to call {DatabaseName}", _databaseName);

                return default;
            }
        }
    }
}
