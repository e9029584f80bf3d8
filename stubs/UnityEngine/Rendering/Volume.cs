// Stand-in for UnityEngine.Rendering / UnityEngine.Rendering.Universal (URP post-processing): Volume, VolumeProfile, Vignette; nothing is rendered.
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public partial class Volume : Behaviour
    {
        public VolumeProfile sharedProfile;
    }

    public partial class VolumeProfile : ScriptableObject
    {
        public List<VolumeComponent> components = new List<VolumeComponent>();

        public bool TryGet<T>(out T component) where T : VolumeComponent
        {
            // A subclass of T also matches here, unlike URP's TryGet, which matches only the exact
            // component type.
            component = (T)components.Find(c => c is T);
            return component != null;
        }
    }

    public partial class VolumeComponent : ScriptableObject
    {
        public bool active = true;
    }

    public partial class VolumeParameter<T>
    {
        public T value;

        public VolumeParameter(T value) => this.value = value;
    }
}

namespace UnityEngine.Rendering.Universal
{
    public sealed partial class Vignette : VolumeComponent
    {
        public VolumeParameter<Vector2> center = new VolumeParameter<Vector2>(new Vector2(0.5f, 0.5f));
        public VolumeParameter<float> intensity = new VolumeParameter<float>(0f);
        public VolumeParameter<float> smoothness = new VolumeParameter<float>(0.2f);
    }
}
