// Stand-in for ExoPlayer 2's DRM callback interfaces and HTTP data sources; the data sources make real HTTP requests through HttpClient.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Java.Util;
using Uri = Android.Net.Uri;

namespace Com.Google.Android.Exoplayer2.Drm
{
    public interface IExoMediaDrmProvisionRequest
    {
        string DefaultUrl { get; }
        byte[] GetData();
    }

    public interface IExoMediaDrmKeyRequest
    {
        byte[] GetData();
    }

    public interface IMediaDrmCallback
    {
        byte[] ExecuteProvisionRequest(UUID uuid, IExoMediaDrmProvisionRequest request);
        byte[] ExecuteKeyRequest(UUID uuid, IExoMediaDrmKeyRequest request, string mediaProvidedLicenseServerUrl);
    }
}

namespace Com.Google.Android.Exoplayer2.Upstream
{
    public interface IDataSource
    {
        long Open(DataSpec dataSpec);
        int Read(byte[] buffer, int offset, int readLength);
        void Close();
    }

    /// <summary>
    /// Only the URI and body are kept; position, length, key and flags never reach the request,
    /// whereas ExoPlayer's DefaultHttpDataSource turns a position or length into a Range header.
    /// </summary>
    public class DataSpec(Uri uri, byte[] httpBody, long absoluteStreamPosition, long position, long length, string key, int flags) : Java.Lang.Object
    {
        public const int FlagAllowGzip = 1;
        public Uri Uri => uri;
        public byte[] HttpBody => httpBody;
    }

    public class HttpDataSourceInvalidResponseCodeException(int responseCode, IDictionary headerFields, DataSpec dataSpec)
        : Java.IO.IOException("Response code: " + responseCode)
    {
        public int ResponseCode => responseCode;
        public IDictionary HeaderFields => headerFields;
        public DataSpec DataSpec => dataSpec;
    }

    public class DefaultHttpDataSourceFactory(string userAgent) : Java.Lang.Object
    {
        public IDataSource CreateDataSource() => new DefaultHttpDataSource(userAgent);
    }

    // POSTs when the spec has a body, else GETs; any status outside 2xx is an InvalidResponseCodeException with the response headers.
    public class DefaultHttpDataSource(string userAgent) : Java.Lang.Object, IDataSource
    {
        /// <summary>
        /// Redirects are not followed, so a 3xx ends as an invalid-response-code exception, unlike
        /// ExoPlayer's DefaultHttpDataSource, which follows them; gzip is always accepted whatever
        /// the spec's flags say.
        /// </summary>
        static readonly HttpClient http = new(new HttpClientHandler { AllowAutoRedirect = false, AutomaticDecompression = DecompressionMethods.GZip });
        readonly Dictionary<string, string> properties = new();
        Stream body;

        public void SetRequestProperty(string name, string value) => properties[name] = value;

        public long Open(DataSpec dataSpec)
        {
            var request = new HttpRequestMessage(dataSpec.HttpBody != null ? HttpMethod.Post : HttpMethod.Get, dataSpec.Uri.ToString());
            if (dataSpec.HttpBody != null) request.Content = new ByteArrayContent(dataSpec.HttpBody);
            request.Headers.TryAddWithoutValidation("User-Agent", userAgent);
            foreach (var (name, value) in properties)
                if (!request.Headers.TryAddWithoutValidation(name, value)) request.Content?.Headers.TryAddWithoutValidation(name, value);
            HttpResponseMessage response;
            try
            {
                response = http.Send(request);
            }
            catch (HttpRequestException e)
            {
                // A connection failure becomes a plain IOException here, where ExoPlayer throws
                // its HttpDataSourceException.
                throw new Java.IO.IOException(e.Message);
            }
            var code = (int)response.StatusCode;
            if (code < 200 || code > 299)
            {
                var headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
                foreach (var h in response.Headers.Concat(response.Content.Headers)) headers[h.Key] = h.Value.ToList();
                response.Dispose();
                throw new HttpDataSourceInvalidResponseCodeException(code, headers, dataSpec);
            }
            body = response.Content.ReadAsStream();
            return response.Content.Headers.ContentLength ?? -1;
        }

        public int Read(byte[] buffer, int offset, int readLength)
        {
            var n = body.Read(buffer, offset, readLength);
            return n == 0 ? -1 : n;
        }

        public void Close()
        {
            body?.Dispose();
            body = null;
        }
    }

    // Opens its data source on the first read.
    public class DataSourceInputStream(IDataSource dataSource, DataSpec dataSpec) : Stream
    {
        bool opened;

        public void Open()
        {
            if (!opened) dataSource.Open(dataSpec);
            opened = true;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            Open();
            var n = dataSource.Read(buffer, offset, count);
            return n < 0 ? 0 : n;
        }

        protected override void Dispose(bool disposing)
        {
            if (opened) dataSource.Close();
            opened = false;
            base.Dispose(disposing);
        }

        public override bool CanRead => true;
        public override bool CanSeek => false;
        public override bool CanWrite => false;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override void Flush() { }
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
        public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
    }
}
