// Stand-in for Square.OkHttp (the OkHttp binding): synchronous HTTP calls made with HttpClient.
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Square.OkHttp
{
    public class MediaType
    {
        internal readonly string value;
        MediaType(string value) { this.value = value; }
        public static MediaType Parse(string value) => new MediaType(value);
    }

    public class RequestBody
    {
        internal readonly MediaType type;
        internal readonly byte[] data;
        RequestBody(MediaType type, byte[] data) { this.type = type; this.data = data; }
        public static RequestBody Create(MediaType type, byte[] data) => new RequestBody(type, data);
    }

    public class HttpUrl
    {
        internal readonly Uri uri;
        HttpUrl(Uri uri) { this.uri = uri; }

        public static HttpUrl Parse(string url) =>
            Uri.TryCreate(url, UriKind.Absolute, out var u) && (u.Scheme == "http" || u.Scheme == "https") ? new HttpUrl(u) : null;
    }

    public class Request
    {
        internal readonly HttpRequestMessage message;
        Request(HttpRequestMessage message) { this.message = message; }

        public class Builder
        {
            HttpUrl url;
            RequestBody body;
            readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

            public Builder Url(HttpUrl url) { this.url = url ?? throw new ArgumentNullException(nameof(url)); return this; }
            public Builder AddHeader(string name, string value) { headers.Add(new KeyValuePair<string, string>(name, value)); return this; }
            public Builder Post(RequestBody body) { this.body = body; return this; }

            public Request Build()
            {
                if (url == null) throw new InvalidOperationException("url == null");
                var m = new HttpRequestMessage(body == null ? HttpMethod.Get : HttpMethod.Post, url.uri);
                if (body != null)
                {
                    m.Content = new ByteArrayContent(body.data ?? new byte[0]);
                    if (body.type != null) m.Content.Headers.TryAddWithoutValidation("Content-Type", body.type.value);
                }
                foreach (var h in headers)
                {
                    if (!m.Headers.TryAddWithoutValidation(h.Key, h.Value) && m.Content != null && !m.Content.Headers.Contains(h.Key))
                        m.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                }
                return new Request(m);
            }
        }
    }

    public class OkHttpClient
    {
        static readonly HttpClient http = new HttpClient();
        public Call NewCall(Request request) => new Call(http, request);
    }

    public class Call
    {
        readonly HttpClient http;
        readonly Request request;
        internal Call(HttpClient http, Request request) { this.http = http; this.request = request; }
        // A network failure is an IOException, as in OkHttp.
        public Response Execute()
        {
            try { return new Response(http.Send(request.message)); }
            catch (HttpRequestException e) { throw new Java.IO.IOException(e.Message); }
        }
    }

    public class Response
    {
        readonly HttpResponseMessage message;
        internal Response(HttpResponseMessage message) { this.message = message; }
        public ResponseBody Body() => new ResponseBody(message.Content);
    }

    public class ResponseBody
    {
        readonly HttpContent content;
        internal ResponseBody(HttpContent content) { this.content = content; }
        public string String() => content.ReadAsStringAsync().GetAwaiter().GetResult();
    }
}
