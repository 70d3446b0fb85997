/*
 * Declares loading, saving and file choosing for configuration objects, each read or written by
 * its type, with an optional owner window.
 */
using System;
using System.Windows;

namespace sydelor.Config
{
    public interface IConfigDoc
    {
        object Load(Type type, string fileName, Window owner);
        void Save(object data, Type type, string fileName, Window owner);
        string OpenFile(string fileName, Window owner);
        string SaveFile(string fileName, Window owner);
        object Deserialize(string file, Type type);
        void Serialize(string file, object data, Type type);
    }
}
