using System;
using System.Reactive;


namespace Utilities
{
    /// <summary>
    /// requestPasswordResetEmail takes an email and a channel; resetPasswordWithCode takes the
    /// email, the new password and a security code.
    /// </summary>
    public interface IPasswordResetRepository
    {
        IObservable<Unit> requestPasswordResetEmail(string email, string channelId);
        IObservable<Unit> resetPasswordWithCode(string email, string password, string securityCode);
    }
}
