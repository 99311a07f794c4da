using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using DRANOVAN.Scanner.Elements.Code.Helpers;
using log4net;

namespace DRANOVAN.Scanner.Elements.Windows
{
	/// <summary>
	/// Signs the user in before the main window loads. Only a successful sign-in sets
	/// mainWindow.IsUserAuthenticated; closing the window without it ends the program.
	/// </summary>
	public partial class LogInWindow
	{
		private static readonly ILog log = LogHelper.GetLogger();

		private readonly ScannerWindow mainWindow;
		private bool isClosed;

		public LogInWindow(ScannerWindow mainWindow)
		{
			InitializeComponent();
			this.mainWindow = mainWindow;
			Closed += (sender, e) => isClosed = true;
		}

		/// <summary>
		/// The service answers plain text, one "name=value" per line: status=ok with user_id, token,
		/// version, tags and exchanges (each ';'-separated) and an optional notice_header and
		/// notice_body; or status=error with a message. The window stays open on anything but ok.
		/// </summary>
		private async void BtnSignIn_OnClick(object sender, RoutedEventArgs e)
		{
			string userName = TxtUserName.Text.Trim();
			string password = TxtPassword.Password;
			if (userName.Length == 0 || password.Length == 0)
			{
				ShowError("Please enter your user name and password.");
				return;
			}

			BtnSignIn.IsEnabled = false;
			ShowError(null);
			try
			{
				string url = string.Format(Constants.Paths.AuthenticationUrl, Uri.EscapeDataString(userName), Uri.EscapeDataString(password));
				string answer;
				// The session cookies are the main window's, so the data requests share them.
				using (HttpClient client = RESTConnector.CreateClient(mainWindow.cookieContainer))
				using (HttpResponseMessage response = await client.GetAsync(url))
				{
					answer = await response.Content.ReadAsStringAsync();
				}
				if (isClosed)
				{
					return;
				}

				Dictionary<string, string> fields = ParseAnswer(answer);
				if (Field(fields, "status") == "ok" && !string.IsNullOrEmpty(Field(fields, "user_id")) && !string.IsNullOrEmpty(Field(fields, "token")))
				{
					SignIn(fields);
				}
				else if (Field(fields, "status") == "error")
				{
					ShowError(Field(fields, "message") ?? "Wrong user name or password.");
				}
				else
				{
					log.Error("Unreadable sign-in answer: " + answer);
					ShowError("The service's answer could not be read. Please try again later.");
				}
			}
			catch (Exception ex) when (ex is HttpRequestException || ex is TaskCanceledException)
			{
				log.Error("The sign-in service cannot be reached", ex);
				ShowError("The service cannot be reached. Please check your connection and try again.");
			}
			finally
			{
				BtnSignIn.IsEnabled = true;
			}
		}

		/// <summary>
		/// Everything the main window and the first data load read is set before the window closes.
		/// A missing or malformed version counts as this program's own, so no update is offered.
		/// </summary>
		private void SignIn(Dictionary<string, string> fields)
		{
			Version version;
			Constants.Application.UserId = Field(fields, "user_id");
			Constants.Application.Token = Field(fields, "token");
			Constants.Application.OnlineVersion = Version.TryParse(Field(fields, "version"), out version)
				? version.ToString()
				: Constants.Application.GetVersion();
			Constants.Application.UserTags = List(fields, "tags");
			Constants.Application.AllowedExchanges = List(fields, "exchanges");

			string header = Field(fields, "notice_header");
			string body = Field(fields, "notice_body");
			if (!string.IsNullOrEmpty(header) || !string.IsNullOrEmpty(body))
			{
				Constants.Application.Notification.ShowNotification = true;
				Constants.Application.Notification.NotificationHeader = header ?? string.Empty;
				Constants.Application.Notification.NotificationBody = body ?? string.Empty;
			}

			log.Info("Signed in as user " + Constants.Application.UserId);
			mainWindow.IsUserAuthenticated = true;
			Close();
		}

		private static Dictionary<string, string> ParseAnswer(string answer)
		{
			Dictionary<string, string> fields = new Dictionary<string, string>();
			foreach (string line in answer.Split('\n'))
			{
				int separator = line.IndexOf('=');
				if (separator > 0)
				{
					fields[line.Substring(0, separator).Trim()] = line.Substring(separator + 1).Trim();
				}
			}
			return fields;
		}

		private static string Field(Dictionary<string, string> fields, string name)
		{
			string value;
			return fields.TryGetValue(name, out value) ? value : null;
		}

		private static List<string> List(Dictionary<string, string> fields, string name)
		{
			return (Field(fields, name) ?? string.Empty)
				.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
				.Select(x => x.Trim())
				.ToList();
		}

		private void ShowError(string text)
		{
			LblError.Text = text ?? string.Empty;
			LblError.Visibility = string.IsNullOrEmpty(text) ? Visibility.Collapsed : Visibility.Visible;
		}

		/// <summary>
		/// Opens the service's password page in the browser with what the user typed as e-mail.
		/// </summary>
		private void ForgotPassword_OnClick(object sender, RoutedEventArgs e)
		{
			string url = string.Format(Constants.Paths.ForgotPasswordUrl, Uri.EscapeDataString(TxtUserName.Text.Trim()));
			try
			{
				Process.Start(new ProcessStartInfo(url) { UseShellExecute = true });
			}
			catch (Exception ex)
			{
				log.Error("The browser could not be opened", ex);
				ShowError("The browser could not be opened. Please visit " + url);
			}
		}

		private void BtnClose_OnClick(object sender, RoutedEventArgs e)
		{
			Close();
		}
	}
}
