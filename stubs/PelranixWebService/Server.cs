// Stands in for the update server behind src/PelranixWebService/Reference.cs (Service.asmx), which
// can't be had: answers the SOAP 1.1 call checkForUpdates on this machine.
// mono Server.exe PREFIX NEWEST, for example: mono Server.exe http://localhost:8765/ 1.10
using System;
using System.Net;
using System.Text;
using System.Xml;

class Server
{
	static void Main(string[] args)
	{
		Version newest = new Version(args[1]);
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add(args[0]);
		listener.Start();
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			try
			{
				XmlDocument request = new XmlDocument();
				request.Load(context.Request.InputStream);
				string version = request.GetElementsByTagName("version", "http://tempuri.org/")[0].InnerText;
				string result = newest > new Version(version) ? args[1] : "";
				byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?><soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
					+ "<checkForUpdatesResponse xmlns=\"http://tempuri.org/\"><checkForUpdatesResult>" + result + "</checkForUpdatesResult></checkForUpdatesResponse></soap:Body></soap:Envelope>");
				context.Response.ContentType = "text/xml; charset=utf-8";
				context.Response.OutputStream.Write(body, 0, body.Length);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine(e.Message);
				context.Response.StatusCode = 500;
			}
			context.Response.Close();
		}
	}
}
