/// <summary>
/// Exposes one float that callers can both read and write.
/// </summary>
public interface IUnitControlProvider
{
	float Value { get; set; }
}
