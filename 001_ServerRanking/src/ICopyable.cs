/// <summary>
/// Contract for copying an instance's data into an object passed as object.
/// </summary>
public interface ICopyable
{
    void CopyTo(object _obj);
}
