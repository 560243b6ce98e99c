/// <summary>
/// Internal texture state: DefaultTexture 0 or CamoTexture 1.
/// </summary>
enum CamoState
{
    DefaultTexture,
    CamoTexture
}
