// Plain stand-in for the Unity engine's WWW and WWWForm (UnityEngine): the transfer is handed on to
// HttpClient, and a file:// address to File. It is not Unity's code; see README.md.
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly Dictionary<string, string> _fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value) => _fields[fieldName] = value;
    }

    /// <summary>
    /// A coroutine that yields it waits until the transfer is done.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient _http = new HttpClient();
        private readonly Task<byte[]> _transfer;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            _transfer = url.StartsWith("file://") ? Task.Run(() => File.ReadAllBytes(url.Substring("file://".Length))) : Transfer(url, form);
        }

        private static async Task<byte[]> Transfer(string url, WWWForm form)
        {
            using HttpResponseMessage response = form == null ? await _http.GetAsync(url) : await _http.PostAsync(url, new FormUrlEncodedContent(form._fields));
            if (!response.IsSuccessStatusCode)
            {
                throw new HttpRequestException((int)response.StatusCode + " " + response.ReasonPhrase);
            }
            return await response.Content.ReadAsByteArrayAsync();
        }

        public bool isDone => _transfer.IsCompleted;

        public override bool keepWaiting => !isDone;

        public string error => _transfer.IsFaulted ? _transfer.Exception.InnerException.Message : null;

        public byte[] bytes => _transfer.IsCompletedSuccessfully ? _transfer.Result : new byte[0];

        public Texture2D texture
        {
            get
            {
                var texture = new Texture2D(8, 8);
                LoadImageIntoTexture(texture);
                return texture;
            }
        }

        public void LoadImageIntoTexture(Texture2D texture) => texture.LoadImage(bytes);
    }
}
