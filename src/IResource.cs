/// <summary>
/// Exposes one string that callers can both read and set.
/// </summary>
public interface IResource
{
	string ResourceValue { get; set; }
}
