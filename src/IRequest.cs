using Sfs2X.Entities.Data;

/// <summary>
/// Универсальный интерфейс для выполнения запросов
/// </summary>
public interface IRequest
{
    /// <summary>
    /// Call SetParamRequest first; MakeRequest then builds the ISFSObject from those parameters.
    /// </summary>
    string Name { get; }

    string ParentRoom { get; }
    /// <summary>
    /// Устанавливаем параметры для запроса 
    /// </summary>
    /// <param name="param">входящие параметры</param>
    void SetParamRequest(params object[] param);

    //Формирование пакета данных перед отправкой запроса
    ISFSObject MakeRequest();
}
