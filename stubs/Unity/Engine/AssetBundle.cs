// Stand-in for UnityEngine.AssetBundle, AssetBundleCreateRequest and AsyncOperation (Unity engine, not available here).
// Asset bundles hold engine-built assets and are not used on this platform (ClientConfig.dynamicLoad off).
using System;

namespace UnityEngine
{
    // Operations of this stand-in finish before they are returned.
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone
        {
            get { return true; }
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle
        {
            get { return null; }
        }
    }

    public class AssetBundle : Object
    {
        public Object mainAsset
        {
            get { return null; }
        }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            throw new NotSupportedException("Asset bundles are engine-built and not available on this platform");
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }
}
