using System;
using System.Threading.Tasks;
using BelvaRo.Base;
using Xamarin.Forms;
using BelvaRo.ServiceManager;
using Newtonsoft.Json.Linq;

namespace BelvaRo.MvvM.ViewModels.IFB
{
    public class IFBDetailsViewModel : BaseViewModel
    {        
        public int TransactionId{ get; set; }

        public HtmlWebViewSource WebViewSource { get; set; }

        public IFBDetailsViewModel(int transactionId)
        {
            TransactionId = transactionId;
            // Loading runs on the main thread after the constructor returns; WebViewSource stays
            // null until the HTML is fetched.
            Device.BeginInvokeOnMainThread(async() =>
            {
                IsBusy = true;
                var html = await BelvaRo.ServiceManager.IFBServiceManager.ViewDetails(transactionId.ToString());
                // Only CRLF pairs are removed; lone LF or CR characters remain. A failed request
                // (already reported) gives no HTML.
                html = html?.Replace("\r\n", "");
                WebViewSource = new HtmlWebViewSource();
                WebViewSource.Html = html;
                // The setter raises no change notification, so bindings update only after this
                // call.
                RaisePropertyChanged(() => WebViewSource);
                IsBusy = false;
            });
        }
    }
}
