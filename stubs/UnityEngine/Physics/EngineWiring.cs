// Stand-in wiring: hooks the physics step, image effects and audio playheads into the player loop, and clears their state on reset.
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class EngineWiring
    {
#pragma warning disable CA2255 // the stand-in wires itself into the player loop when the assembly loads
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Init()
        {
            EngineHost.FixedStepHooks += PhysicsWorld.Step;
            EngineHost.FrameEndHooks += Camera.RenderMainCamera;
            EngineHost.FrameEndHooks += AudioSource.AdvancePlayheads;
            EngineHost.ResetHooks += Reset;
        }

        static void Reset()
        {
            PhysicsWorld.Clear();
            LayerMask.ResetNames();
            AudioSource.ClearPlaying();
            UI.Extensions.VRInputModule.ResetStatics();
            GoogleAnalyticsV4.instance = null;
        }
    }
}
