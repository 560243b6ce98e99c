/*
 * Disposable error notifier with one event, raised when an emblem is set too often.
 */
using System;

public interface IErrors : IDisposable
{
    event Action ActionErrorSetEmblemTooOften;
}
