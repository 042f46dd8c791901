using System;

namespace Draridex.Commons.Logging
{
  /// <summary>
  /// Describes a log level.
  /// </summary>
  public sealed class LogLevel
  {
    /// <summary>
    /// Debug level.
    /// </summary>
    public static readonly LogLevel Debug = new LogLevel("DBG", "Debug");
    /// <summary>
    /// Information level.
    /// </summary>
    public static readonly LogLevel Info = new LogLevel("INF", "Info");
    /// <summary>
    /// Warning level.
    /// </summary>
    public static readonly LogLevel Warning = new LogLevel("WRN", "Warning");
    /// <summary>
    /// Fatal level.
    /// </summary>
    public static readonly LogLevel Fatal = new LogLevel("FTL", "Fatal");

    /// <summary>
    /// The level code.
    /// </summary>
    private readonly string code;
    /// <summary>
    /// The level name.
    /// </summary>
    private readonly string name;

    /// <summary>
    /// Initializes a new instance of the <see cref="LogLevel"/> class.
    /// </summary>
    /// <param name="code">The level code.</param>
    /// <param name="name">The level name.</param>
    private LogLevel(string code, string name)
    {
      // The constructor is private, so only the four static levels exist. Code and name are never
      // null, so GetHashCode and Equals cannot throw.
      this.code = code;
      this.name = name;
    }

    /// <summary>
    /// Gets the level code.
    /// </summary>
    /// <value>The level code.</value>
    public string Code
    { get { return this.code; } }

    /// <summary>
    /// Gets the level name.
    /// </summary>
    /// <value>The level name.</value>
    public string Name
    { get { return this.name; } }

    /// <summary>
    /// Returns a hash code based on the level code.
    /// </summary>
    /// <returns>The hash code of the level code.</returns>
    public override int GetHashCode()
    {
      // The hash uses only the code, to agree with Equals.
      return this.code.GetHashCode();
    }

    /// <summary>
    /// Compares two levels by their code.
    /// </summary>
    /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current level.</param>
    /// <returns>
    /// true if <paramref name="obj"/> is a level with the same code; otherwise, false.
    /// </returns>
    public override bool Equals(object obj)
    {
      var data = (obj as LogLevel);
      // Equality compares codes, so a level matches its own static instance even where reference
      // equality is not used.
      return (data != null && data.Code == this.Code);
    }
  }
}
