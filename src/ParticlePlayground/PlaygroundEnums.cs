/*
 * Declares the enumerations and one delegate type of the ParticlePlayground namespace. Every enum
 * gives each member an explicit value counting up from zero. Numbers stored or cast to these types
 * therefore keep naming the same member whatever the declaration order, and the zero member is
 * what an unassigned field holds.
 */
namespace ParticlePlayground
{
    public enum BRUSHDETAILC
    {
        Perfect = 0,
        High = 1,
        Medium = 2,
        Low = 3,
    }

    public enum COLLISIONTYPEC
    {
        Physics3D = 0,
        Physics2D = 1,
    }

    public enum COLORMETHOD
    {
        Lifetime = 0,
        ParticleArray = 1,
    }

    public enum COLORSOURCEC
    {
        Source = 0,
        LifetimeColor = 1,
        LifetimeColors = 2,
    }

    public enum EVENTBROADCASTC
    {
        Target = 0,
        EventListeners = 1,
        Both = 2,
    }

    public enum EVENTINHERITANCEC
    {
        User = 0,
        Particle = 1,
        Source = 2,
    }

    public enum EVENTTYPEC
    {
        Birth = 0,
        Death = 1,
        Collision = 2,
        Time = 3,
    }

    /// <summary>
    /// Numbered one above TRANSITIONTYPEC because Inherit takes 0: Linear is 1 here but 0 there, so
    /// converting between the two by integer shifts the meaning.
    /// </summary>
    public enum INDIVIDUALTRANSITIONTYPEC
    {
        Inherit = 0,
        Linear = 1,
        EaseIn = 2,
        EaseOut = 3,
    }

    public enum LERPTYPEC
    {
        PositionColor = 0,
        Position = 1,
        Color = 2,
    }

    public enum MANIPULATORPROPERTYTRANSITIONC
    {
        None = 0,
        Lerp = 1,
        Linear = 2,
    }

    /// <summary>
    /// Shares member names with MANIPULATORTYPEC but not numbers: Attractor is 7 here and 1 there,
    /// and Vortex 11 here and 6 there.
    /// </summary>
    public enum MANIPULATORPROPERTYTYPEC
    {
        None = 0,
        Color = 1,
        Velocity = 2,
        AdditiveVelocity = 3,
        Size = 4,
        Target = 5,
        Death = 6,
        Attractor = 7,
        Gravitational = 8,
        Repellent = 9,
        LifetimeColor = 10,
        Vortex = 11,
        MeshTarget = 12,
        SkinnedMeshTarget = 13,
        Turbulence = 14,
        StateTarget = 15,
        SplineTarget = 16,
        Math = 17,
    }

    public enum MANIPULATORSHAPEC
    {
        Sphere = 0,
        Box = 1,
    }

    public enum MANIPULATORTYPEC
    {
        None = 0,
        Attractor = 1,
        AttractorGravitational = 2,
        Repellent = 3,
        Property = 4,
        Combined = 5,
        Vortex = 6,
    }

    /// <summary>
    /// Ordered differently from TARGETSORTINGC and SORTINGC. Scrambled is 2 here and 0 in both of
    /// those, while Linear is 0 here, 1 in TARGETSORTINGC and 3 in SORTINGC.
    /// </summary>
    public enum MASKSORTINGC
    {
        Linear = 0,
        Reversed = 1,
        Scrambled = 2,
    }

    public enum MATHMANIPULATORCLAMP
    {
        None = 0,
        ClampInValue = 1,
        ClampOutValue = 2,
    }

    public enum MATHMANIPULATORPROPERTY
    {
        Size = 0,
        Rotation = 1,
        Velocity = 2,
        Position = 3,
    }

    public enum MATHMANIPULATORTYPE
    {
        Sin = 0,
        Cos = 1,
        Lerp = 2,
        Add = 3,
        Subtract = 4,
    }

    public enum MINMAXVECTOR3METHOD
    {
        Rectangular = 0,
        RectangularLinear = 1,
        Spherical = 2,
        SphericalLinear = 3,
    }

    public enum NEARESTNEIGHBORORIGINMETHOD
    {
        SourcePoint = 0,
        Vector3 = 1,
        Transform = 2,
    }

    /// <summary>
    /// Inactivate is 0, so it is the value an unassigned field of this type holds.
    /// </summary>
    public enum ONDONE
    {
        Inactivate = 0,
        Destroy = 1,
    }

    public enum OVERFLOWMODEC
    {
        SourceTransform = 0,
        World = 1,
        SourcePoint = 2,
    }

    /// <summary>
    /// Any method taking one PlaygroundEventParticle and returning void matches this delegate;
    /// instances combined with += are invoked in the order they were added.
    /// </summary>
    public delegate void OnPlaygroundParticle(PlaygroundEventParticle particle);

    public enum PIXELMODEC
    {
        Bilinear = 0,
        Pixel32 = 1,
    }

    public enum PLAYGROUNDORIGINC
    {
        TopLeft = 0,
        TopCenter = 1,
        TopRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        BottomLeft = 6,
        BottomCenter = 7,
        BottomRight = 8,
    }

    public enum SORTINGC
    {
        Scrambled = 0,
        ScrambledLinear = 1,
        Burst = 2,
        Linear = 3,
        Reversed = 4,
        NearestNeighbor = 5,
        NearestNeighborReversed = 6,
        Custom = 7,
    }

    public enum SOURCEC
    {
        State = 0,
        Transform = 1,
        WorldObject = 2,
        SkinnedWorldObject = 3,
        Script = 4,
        Paint = 5,
        Projection = 6,
        Spline = 7,
    }

    public enum SPLINETARGETMETHOD
    {
        SplineTime = 0,
        ParticleTime = 1,
    }

    public enum TARGETSORTINGC
    {
        Scrambled = 0,
        Linear = 1,
        Reversed = 2,
    }

    public enum TRANSITIONTYPEC
    {
        Linear = 0,
        EaseIn = 1,
        EaseOut = 2,
    }

    public enum TURBULENCETYPE
    {
        None = 0,
        Simplex = 1,
        Perlin = 2,
    }

    /// <summary>
    /// The three thread enums reuse names with different numbers. OnePerSystem is 1 in ThreadMethod
    /// and ThreadMethodComponent but 2 in ThreadMethodLocal, where Inherit takes 0.
    /// </summary>
    public enum ThreadMethod
    {
        NoThreads = 0,
        OnePerSystem = 1,
        OneForAll = 2,
        Automatic = 3,
    }

    public enum ThreadMethodComponent
    {
        InsideParticleCalculation = 0,
        OnePerSystem = 1,
        OneForAll = 2,
    }

    public enum ThreadMethodLocal
    {
        Inherit = 0,
        NoThreads = 1,
        OnePerSystem = 2,
        OneForAll = 3,
    }

    public enum TrackingMethod
    {
        ManipulatorId = 0,
        ParticleId = 1,
    }

    public enum VALUEMETHOD
    {
        Constant = 0,
        RandomBetweenTwoValues = 1,
    }

    public enum VELOCITYBENDINGTYPEC
    {
        SourcePosition = 0,
        ParticleDeltaPosition = 1,
    }
}
