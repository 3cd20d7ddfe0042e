using Business.Models;
using KioskWinAppV2.Core;
using KioskWinAppV2.Services;
using Newtonsoft.Json;
using Serilog;

namespace KioskWinAppV2.Views
{
    /// <summary>
    /// The kiosk account login SettingForm opens: on success the client (with its token and
    /// school) and the school code go into the settings, which are saved; a refusal or an
    /// unreachable server shows the message and the form stays open.
    /// </summary>
    public partial class Login : Form
    {
        private readonly ClientApiService clientService = new ClientApiService();

        public Login()
        {
            InitializeComponent();
        }

        private async void btnLogin_Click(object sender, EventArgs e)
        {
            btnLogin.Enabled = false;
            lblMessage.Text = "Giriş yapılıyor..";
            try
            {
                var result = await clientService.Login(txtUserName.Text.Trim(), txtPassword.Text);
                if (result.Success && result.Payload != null)
                {
                    var client = JsonConvert.DeserializeObject<Client>(result.Payload.ToString());
                    GlobalSetting.AppSettings.Client = client;
                    GlobalSetting.AppSettings.SchoolCode = client.SchoolCode;
                    GlobalSetting.SaveSettings();
                    Log.Information("Login: {UserName} {SchoolCode}", client.UserName, client.SchoolCode);
                    DialogResult = DialogResult.OK;
                    Close();
                    return;
                }
                lblMessage.Text = string.IsNullOrWhiteSpace(result.Message) ? "Giriş yapılamadı" : result.Message;
            }
            finally
            {
                btnLogin.Enabled = true;
            }
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                btnLogin.PerformClick();
        }
    }
}
