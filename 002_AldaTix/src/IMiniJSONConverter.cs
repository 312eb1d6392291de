/// <summary>
/// Declares a two-way conversion between an object and a JSON form.
/// </summary>
public interface IMiniJSONConverter {
    object ConvertTo(object obj);
    object ConvertFrom(object json);
}
