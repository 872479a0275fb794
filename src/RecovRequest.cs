/*
 * Abstract base for recovery requests to recov2.php. makeParam supplies only the skip parameters,
 * which subclasses pass to the constructor with their delegates.
 */
using System.Collections.Generic;

public abstract class RecovRequest : HttpRequest
{
    public RecovRequest(Dictionary<string, string> arg, SuccessDelegate successDelegate, ErrorDelegate errorDelegate) : base(arg, successDelegate, errorDelegate)
    {
    }

    public override string File
    {
        get
        {
            return "recov2.php";
        }
    }

    protected static Dictionary<string, string> makeParam()
    {
        Dictionary<string, string> dictionary = WorldData.MakeSkipParam();
        return dictionary;
    }
}
