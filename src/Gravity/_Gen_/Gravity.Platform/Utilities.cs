/*
 * Selects the build platform at compile time and declares the clipboard, channel and
 * purchase-service contracts; a provider's purchase outcomes come back through the listener handed
 * to Setup.
 */
using System;
using UnityEngine;

namespace Gravity.Platform
{
    public static class GameBuildSettings
    {
        /// <summary>
        /// Being const, this value is fixed at build time, so changing platforms needs a rebuild.
        /// </summary>
        public const PlatformType Platform = PlatformType.Test;
    }

    public enum PlatformType
    {
        None,
        Test,
        CK,
        Ios
    }

    public interface ISystemUtility
    {
        void SetClipboard(string text);
        /// <summary>
        /// Clipboard text arrives through the callback instead of a return value.
        /// </summary>
        void GetClipboard(Action<string> callback);

        string GetChannelID();
    }

    public interface IServiceProvider
    {
        bool IsReady { get; }

        void Setup(IServiceProviderListener listener, ProductDataCollection products);
        void Purchase(Product product);
        string GetGamePersonalConfig();
    }

    public interface IServiceProviderListener
    {
        void OnPurchaseFailed(Product product, string error);

        void OnPurchaseSucceeded(Product product);

        void OnRestoreProductItem(Product product);

        void OnGameExit(bool quit);

        void OnShowGameExit(); 
    }
}
