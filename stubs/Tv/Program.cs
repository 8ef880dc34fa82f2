// Stand-in for a TV with the JointSpace HTTP API: listens on 127.0.0.1:1925, applies each POST that
// it knows to the state it keeps and prints the request and the change; any other path gets 404.
using System;
using System.IO;
using System.Net;
using System.Text.Json.Nodes;

string key = null, source = null, mode = null;
JsonNode cached = null;
HttpListener listener = new HttpListener();
listener.Prefixes.Add("http://127.0.0.1:1925/");
listener.Start();
Console.WriteLine("TV listening on 127.0.0.1:1925");
while (true)
{
    HttpListenerContext context = listener.GetContext();
    string body = new StreamReader(context.Request.InputStream).ReadToEnd();
    string path = context.Request.Url.AbsolutePath;
    Console.WriteLine(context.Request.HttpMethod + " " + path + " " + body);
    JsonNode json = context.Request.HttpMethod == "POST" ? JsonNode.Parse(body) : null;
    string change = json == null ? null : path switch
    {
        "/1/input/key" => "key: " + (key = (string)json["key"]),
        "/1/sources/current" => "source: " + (source = (string)json["id"]),
        "/1/ambilight/mode" => "ambilight mode: " + (mode = (string)json["current"]),
        "/1/ambilight/cached" => "cached colours: " + (cached = json["layer1"])?.ToJsonString(),
        _ => null,
    };
    Console.WriteLine(change ?? "404 Not Found");
    context.Response.StatusCode = change == null ? 404 : 200;
    context.Response.Close();
}
