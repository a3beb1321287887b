/// <summary>
/// Key of SampleMode's filter dictionary. No caller names a value yet.
/// </summary>
public enum SampleType
{
}
