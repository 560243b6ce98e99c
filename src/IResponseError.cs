using System;

/// <summary>
/// ResponseError(int serverError, IResponse resp) :
/// 
/// serverError - код ошибки, возвращаемый сервером
/// 
/// IResponse resp - первоначальный ответ, вызвавший ошибку. Содержит параметры ответа - resp.HandleResponse(Sfs2X.Core.BaseEvent evt)
/// 
/// </summary>
public interface IResponseError
{
    /// <summary>
    /// The int is the server error code; the IResponse still holds the reply that caused it.
    /// </summary>
    event Action<int, IResponse> ResponseError;
}
