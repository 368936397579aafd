/*
 * Declares what an updatable application exposes: name, ID, assembly, icon, update XML location
 * and owning form. It also lists three hash algorithm choices.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;

namespace FenveRen
{
    public interface IsharpUpdateable
    {
        string ApplicationName { get; }
        string ApplicationID { get; }
        Assembly ApplicationAssembly { get; }
        Icon ApplicationIcon { get; }
        Uri UpdateXmlLocation { get; }
        Form Context { get; }
    }

    internal enum HashType
    {
        MD5,
        SHA1,
        SHA512
    }
}
