// Stand-in for the rest of Unity that the game's scripts call: Camera, Animator, Font, Resources with
// TextAsset, WWW with WWWForm, and the attributes. Unity itself is not on these machines; nothing here
// renders or animates.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class Camera : Component
    {
        public static Camera[] allCameras => Engine.Active<Camera>().ToArray();

        /// <summary>A plain perspective view down +z from the camera's position (its rotation is left out).</summary>
        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 d = point - transform.position;
            float scale = Screen.height * 0.866f / d.z;
            return new Vector3(Screen.width / 2f + d.x * scale, Screen.height / 2f + d.y * scale, d.z);
        }
    }

    /// <summary>Remembers the state it was told to play.</summary>
    public class Animator : Component
    {
        private string state;

        public void Play(string stateName) { state = stateName; }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(state); }
    }

    public struct AnimatorStateInfo
    {
        private readonly string state;

        public AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) { return state == name; }
    }

    public class Font : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    /// <summary>Reads the files that the build copies from Assets/Resources beside the program.</summary>
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Assets", "Resources");
            string file = Directory.GetFiles(folder, path + ".*").FirstOrDefault();
            return file == null ? null : new TextAsset(File.ReadAllText(file)) as T;
        }
    }

    /// <summary>An HTTP GET, or a POST of a form; error is set on failure or a non-success status.</summary>
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task request;

        public WWW(string url) { request = Fetch(() => client.GetAsync(url)); }
        public WWW(string url, WWWForm form) { request = Fetch(() => client.PostAsync(url, new FormUrlEncodedContent(form.fields))); }

        public bool isDone => request.IsCompleted;
        public float progress => isDone ? 1f : 0f;
        public string error { get; private set; }
        public string text { get; private set; } = "";

        private async Task Fetch(Func<Task<HttpResponseMessage>> send)
        {
            try
            {
                HttpResponseMessage response = await send();
                text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, int i) { fields[fieldName] = i.ToString(); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public sealed class SpaceAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent) { }
    }
}

namespace UnityEngine.Networking
{
}
