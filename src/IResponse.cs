using Sfs2X.Core;

/// <summary>
/// Универсальный интерфейс для обработки ответа сервера
/// </summary>
public interface IResponse
{
    string Name { get; }

    void HandleResponse(BaseEvent evt);
    /// <summary>
    /// HandleResponse gets the raw SmartFoxServer event; CheckData returns a bool verdict on the
    /// data.
    /// </summary>
    bool CheckData();
}
