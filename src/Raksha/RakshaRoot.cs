/*
 * Holds at most one database per exact runtime type. Register with replace false keeps the first.
 * Get looks up exactly typeof(T), so a subclass is not found under its base type, and gives null
 * when none is there.
 */
using System;
using System.Collections.Generic;

namespace raksha
{
    public class RakshaRoot
    {
        private readonly Dictionary<Type, RakshaDatabase> _databases = new Dictionary<Type, RakshaDatabase>();

        public void Register(RakshaDatabase database, bool replace)
        {
            if (replace || !_databases.ContainsKey(database.GetType()))
                _databases[database.GetType()] = database;
        }

        public T Get<T>() where T : RakshaDatabase
        {
            RakshaDatabase database;
            _databases.TryGetValue(typeof(T), out database);
            return (T)database;
        }
    }
}
