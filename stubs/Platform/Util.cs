// Stand-ins for the platform's utilities: file system paths, XML helpers, the option parser name
// (a subclass of the served NDesk.Options package) and the code annotation attributes.
using System;
using System.IO;
using System.Xml;
using JetBrains.Util;

namespace JetBrains.Util
{
  public class FileSystemPath
  {
    private readonly string myFullPath;

    public FileSystemPath(string fullPath)
    {
      myFullPath = fullPath;
    }

    public string FullPath { get { return myFullPath; } }

    public static FileSystemPath Parse(string path)
    {
      return new FileSystemPath(Path.GetFullPath(path));
    }

    public FileSystemPath Directory { get { return new FileSystemPath(Path.GetDirectoryName(myFullPath)); } }

    public bool ExistsFile { get { return File.Exists(myFullPath); } }

    public byte[] ReadAllBytes()
    {
      return File.ReadAllBytes(myFullPath);
    }

    public Stream OpenFileForWriting()
    {
      return File.Create(myFullPath);
    }

    public override string ToString()
    {
      return myFullPath;
    }
  }

  public static class XmlUtil
  {
    public static XmlElement SelectSingleElement(this XmlNode node, string xpath)
    {
      return node.SelectSingleNode(xpath) as XmlElement;
    }
  }

  public static class AssemblyUtil
  {
    public static FileSystemPath GetPath(this System.Reflection.Assembly assembly)
    {
      return new FileSystemPath(assembly.Location);
    }
  }
}

namespace JetBrains.Profiler.Util
{
  public static class FileSystemPathHelper
  {
    /// <summary>
    /// A path as given on the command line, relative to the current folder unless absolute.
    /// </summary>
    public static FileSystemPath BuildAbsolutePathFromCommandLine(string path)
    {
      return new FileSystemPath(Path.GetFullPath(Path.Combine(Environment.CurrentDirectory, path)));
    }
  }
}

namespace JetBrains.Common.Util.ndesk.options
{
  public class OptionSet : NDesk.Options.OptionSet
  {
  }
}

namespace JetBrains.Annotations
{
  [AttributeUsage(AttributeTargets.All)]
  public sealed class NotNullAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.All)]
  public sealed class CanBeNullAttribute : Attribute
  {
  }

  [AttributeUsage(AttributeTargets.Assembly)]
  public sealed class NotNullByDefaultAttribute : Attribute
  {
  }
}
