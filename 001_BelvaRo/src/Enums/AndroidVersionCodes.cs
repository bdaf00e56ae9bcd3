namespace BelvaRo.Enums
{
	/// <summary>
    /// Android version codes.
    /// </summary>
	/// https://developer.android.com/reference/android/os/Build.VERSION_CODES.html
    public enum AndroidVersionCodes
    {
        /// <summary>
        /// The base.
        /// </summary>
        Base = 1,

        /// <summary>
        /// The base1.
        /// </summary>
        Base11 = 2,

        /// <summary>
        /// The cupcake.
        /// </summary>
        Cupcake = 3,

        /// <summary>
        /// The donut.
        /// </summary>
        Donut = 4,

        /// <summary>
        /// The eclair.
        /// </summary>
        Eclair = 5,

        /// <summary>
        /// The eclai r01.
        /// </summary>
        Eclair01 = 6,

        /// <summary>
        /// The eclai r mr1.
        /// </summary>
        EclairMr1 = 7,

        /// <summary>
        /// The froyo.
        /// </summary>
        Froyo = 8,

        /// <summary>
        /// The gingerbread.
        /// </summary>
        Gingerbread = 9,

        /// <summary>
        /// The gingerbread mr1.
        /// </summary>
        GingerbreadMr1 = 10,

        /// <summary>
        /// The honeycomb.
        /// </summary>
        Honeycomb = 11,

        /// <summary>
        /// The honeycomb mr1.
        /// </summary>
        HoneycombMr1 = 12,

        /// <summary>
        /// The honeycomb mr2.
        /// </summary>
        HoneycombMr2 = 13,

        /// <summary>
        /// The IC e_ CREA m_ SAN dwic.
        /// </summary>
        IceCreamSandwich = 14,

        /// <summary>
        /// The IC e_ CREA m_ SAND wic_ MR1.
        /// </summary>
        IceCreamSandwichMr1 = 15,

        /// <summary>
        /// The jell y_ bean.
        /// </summary>
        JellyBean = 16,

        /// <summary>
        /// The jellyba n_ MR1.
        /// </summary>
        JellyBeanMr1 = 17,

        /// <summary>
        /// The JELL y_ BEA N_ MR2.
        /// </summary>
        JellyBeanMr2 = 18,

        /// <summary>
        /// The KITKAT.
        /// </summary>
        Kitkat = 19,

        /// <summary>
        /// The KITKA t_ WATC h_.
        /// </summary>
        KitkatWatch = 20,

        /// <summary>
        /// The lollipop.
        /// </summary>
        Lollipop = 21,

        /// <summary>
        /// The lolliso p_ MR1.
        /// </summary>
        LollipopMr1 = 22,

        /// <summary>
        /// The m.
        /// </summary>
        M = 23,

        /// <summary>
        /// The current development.
        /// </summary>
        CurDevelopment = 10000
    }
}
