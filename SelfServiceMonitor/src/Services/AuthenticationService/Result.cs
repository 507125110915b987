/*
 * Holds an operation outcome as a nullable success flag plus error messages; Errors is never null
 * after construction.
 */
using System.Collections.Generic;
using System.Linq;

namespace SelfServiceMonitor.Services.AuthenticationService
{
  public class Result
  {
    public Result(bool? success = null, IEnumerable<string> errors = null)
    {
      Success = success;
      Errors = errors ?? Enumerable.Empty<string>();
    }

    public Result(IEnumerable<string> errors) : this(false, errors)
    {
    }

    /// <summary>
    /// A single error becomes a one-element list, with Success set to false.
    /// </summary>
    public Result(string error) : this(false, new []{ error })
    {
    }

    public bool? Success { get; }

    public IEnumerable<string> Errors { get; } = Enumerable.Empty<string>();
  }
}
