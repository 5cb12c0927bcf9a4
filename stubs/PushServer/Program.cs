// Stand-in for the device push gateway that sends notifications to the app on a phone. It listens
// on 127.0.0.1 (port from its first argument, else the TASKMASTER_PUSH_PORT setting, else 5055),
// takes the POST that Guest.GuestXMLJson.SendNotification makes ({"Token","Type","Payload"}),
// prints one line per notification and answers as a gateway would: {"success":1,"failure":0}
// when delivered, {"success":0,"failure":1} for an empty token.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;

namespace PushServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string port = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TASKMASTER_PUSH_PORT") ?? "5055";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("push gateway listening on http://127.0.0.1:" + port + "/");

            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                bool delivered = false;
                try
                {
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    using (JsonDocument doc = JsonDocument.Parse(body))
                    {
                        string token = doc.RootElement.GetProperty("Token").GetString();
                        string type = doc.RootElement.GetProperty("Type").GetString();
                        string payload = doc.RootElement.GetProperty("Payload").GetString();
                        delivered = !string.IsNullOrEmpty(token);
                        Console.WriteLine("push token=" + token + " type=" + type + " payload=" + payload
                                          + (delivered ? "" : " (not delivered)"));
                    }
                    context.Response.StatusCode = 200;
                }
                catch (Exception ex)
                {
                    Console.WriteLine("push rejected: " + ex.Message);
                    context.Response.StatusCode = 400;
                }
                byte[] answer = Encoding.UTF8.GetBytes(delivered ? "{\"success\":1,\"failure\":0}" : "{\"success\":0,\"failure\":1}");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(answer, 0, answer.Length);
                context.Response.Close();
            }
        }
    }
}
