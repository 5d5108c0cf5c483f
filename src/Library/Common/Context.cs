/*
 * Keeps one persistent object that gathers the app's helper components and exposes them through
 * static properties. The first Context to awake becomes the instance, caches each required sibling
 * component, wires its virtual hooks to the sign-in and purchase events, and survives scene loads.
 * Any later copy marks itself Redundant and destroys its own game object, and siblings such as
 * MusicPlayer and PremPurchaseHelper read that flag to skip their setup on the copy. Subclasses
 * override the empty hooks to react to purchases and sign-in changes.
 */
using Mafia.Library.Data;
using Mafia.Library.L10n;
using UnityEngine;

namespace Mafia.Library.Common
{
    /// <summary>
    /// These attributes keep every component fetched in Awake on the same game object, so the
    /// cached static properties resolve.
    /// </summary>
    [RequireComponent(typeof(MusicPlayer))]
    [RequireComponent(typeof(SoundPlayer))]
    [RequireComponent(typeof(ServicesHelper))]
    [RequireComponent(typeof(SavingHelper))]
    [RequireComponent(typeof(AdsHelper))]
    [RequireComponent(typeof(PremPurchaseHelper))]
    [RequireComponent(typeof(LocaleHelper))]
    [RequireComponent(typeof(DataHelper))]
    [RequireComponent(typeof(ThreadHelper))]
    [RequireComponent(typeof(SceneData))]
    [DisallowMultipleComponent]
    public class Context : MonoBehaviour
    {
        protected static Context instance;

        public static MusicPlayer MusicPlayer { get; private set; }
        public static SoundPlayer SoundPlayer { get; private set; }

        public static ServicesHelper ServicesHelper { get; private set; }

        public static SavingHelper SavingHelper { get; private set; }

        public static PremPurchaseHelper PremPurchaseHelper { get; private set; }

        public static AdsHelper AdsHelper { get; private set; }

        public static LocaleHelper LocaleHelper { get; private set; }

        public static DataHelper DataHelper { get; private set; }

        public static ThreadHelper ThreadHelper { get; private set; }

        public static SceneData SceneData { get; private set; }

        public bool Redundant { get; set; }

        protected virtual void Awake()
        {
            if (instance != null && instance != this)
            {
                // Destroy only takes effect at the end of the frame, so this flag is what lets
                // sibling callbacks on the doomed copy skip their work in the meantime.
                Redundant = true;
                Destroy(gameObject);
            }
            else
            {
                Redundant = false;
                // The static properties are set only by the first instance; later copies leave
                // them pointing at its components.
                instance = this;

                MusicPlayer = GetComponent<MusicPlayer>();
                SoundPlayer = GetComponent<SoundPlayer>();
                ServicesHelper = GetComponent<ServicesHelper>();
                SavingHelper = GetComponent<SavingHelper>();
                PremPurchaseHelper = GetComponent<PremPurchaseHelper>();
                AdsHelper = GetComponent<AdsHelper>();
                LocaleHelper = GetComponent<LocaleHelper>();
                DataHelper = GetComponent<DataHelper>();
                ThreadHelper = GetComponent<ThreadHelper>();
                SceneData = GetComponent<SceneData>();

                // Subscribing here routes the helpers' events into the virtual hooks below, so a
                // subclass only needs to override them.
                ServicesHelper.OnSignInChanged += OnSignedChanged;
                PremPurchaseHelper.OnApplyPurchase += OnApplyPurchase;


                Debug.Log("[Context] Awake : initialized");

                // Keeps the instance alive across scene loads, so the static properties stay valid
                // in every scene.
                DontDestroyOnLoad(gameObject);
            }

            Debug.Log("[StaticContainer] Awake: ");
        }

        protected virtual void Start()
        {
        }

        protected virtual void OnApplyPurchase(string sku)
        {
        }

        protected virtual void OnSignedChanged(bool signed)
        {
        }
    }
}
