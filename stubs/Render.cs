// Stand-in for the engine's drawing and sound (UnityEngine: Camera, Light, RenderSettings, Material, Mesh, renderers, textures, audio): they hold values; nothing is drawn or heard.
namespace UnityEngine;

public enum LightShadows { None, Hard, Soft }

public class Camera : Behaviour
{
    public RenderTexture targetTexture;
}

public class Light : Behaviour
{
    public Color color = Color.white;
    public float intensity = 1;
    public LightShadows shadows;
}

public static class RenderSettings { public static Material skybox; }

public class Material : Object { }

public class Mesh : Object { }

public class Texture : Object { }

public class RenderTexture : Texture
{
    public RenderTexture(int width, int height, int depth) { }
}

public class Renderer : Component
{
    public bool enabled = true;
    public Material sharedMaterial;
}

public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

public class AudioClip : Object { }

public class AudioSource : Behaviour
{
    public float volume = 1;
    public void PlayOneShot(AudioClip clip) { }
}
