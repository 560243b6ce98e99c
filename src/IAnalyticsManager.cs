/*
 * Disposable analytics manager contract, given an ISocialGateway when initialization completes.
 */
using System;

public interface IAnalyticsManager : IDisposable {
    void InitComplete(ISocialGateway sGateway);
}
