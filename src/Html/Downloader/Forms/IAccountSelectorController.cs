/*
 * Lists the providers, then the accounts available for one chosen provider.
 */
using MDownloader.Engine.Common;

namespace Html.Downloader.Forms
{
   internal interface IAccountSelectorController
   {
      ProviderInfo[] GetAvailableProviders();
      AccountInfo[] GetAvailableAccounts(ProviderInfo provider);
   }
}
