// Stand-in for Farseer Physics 2.x, which no registry serves: a small 2D rigid-body simulator with only
// the members this game calls, written from its callers. Each step, geoms (convex polygons) that touch
// are reported to both their OnCollision callbacks; bodies then move under gravity and the forces
// applied since the last step, the pairs that both callbacks accepted are pushed apart and stopped
// along the contact normal, and revolute joints keep an anchor point of two bodies (or of a body and
// the world) together.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using FarseerGames.FarseerPhysics.Collisions;
using FarseerGames.FarseerPhysics.Dynamics;
using FarseerGames.FarseerPhysics.Dynamics.Joints;

namespace FarseerGames.FarseerPhysics
{
    [Flags]
    public enum CollisionCategory
    {
        None = 0,
        Cat1 = 1,
        Cat2 = 1 << 1,
        Cat3 = 1 << 2,
        Cat4 = 1 << 3,
        Cat5 = 1 << 4,
        Cat6 = 1 << 5,
        Cat7 = 1 << 6,
        Cat8 = 1 << 7,
        Cat9 = 1 << 8,
        Cat10 = 1 << 9,
        Cat11 = 1 << 10,
        All = int.MaxValue
    }

    public class PhysicsSimulator
    {
        // Geoms closer than this still touch, so a body resting on another is touched every step.
        internal const float ContactTolerance = 0.01f;

        public Vector2 Gravity;
        /// <summary>
        /// EnableDiagnostics is never read in this stub, unlike Farseer 2.x, where it turns on the
        /// simulator's timing figures.
        /// </summary>
        public bool EnableDiagnostics;

        internal List<Body> bodies = new List<Body>();
        internal List<Geom> geoms = new List<Geom>();
        List<Joint> joints = new List<Joint>();

        public PhysicsSimulator(Vector2 gravity)
        {
            Gravity = gravity;
        }

        public void Add(Joint joint)
        {
            joints.Add(joint);
        }

        public void Update(float dt)
        {
            bodies.RemoveAll(b => b.IsDisposed);
            geoms.RemoveAll(g => g.IsDisposed || g.Body.IsDisposed);
            joints.RemoveAll(j => j.IsDisposed || j.Body1.IsDisposed || (j.Body2 != null && j.Body2.IsDisposed));

            // Touching pairs, each told to both geoms; callbacks may move, dispose or recategorise.
            Geom[] snapshot = geoms.ToArray();
            foreach (Geom g in snapshot)
                g.UpdateBounds();
            List<Geom[]> accepted = new List<Geom[]>();
            for (int i = 0; i < snapshot.Length; i++)
                for (int j = i + 1; j < snapshot.Length; j++)
                {
                    Geom a = snapshot[i], b = snapshot[j];
                    if (!Geom.CanCollide(a, b) || !a.BoundsTouch(b))
                        continue;
                    Vector2 normal;
                    float depth;
                    if (!Geom.Collide(a, b, out normal, out depth))
                        continue;
                    ContactList contactList = new ContactList();
                    // This stub gives each touching pair one contact, holding only its separation.
                    // Farseer 2.x can report several contacts per pair, each also with a position
                    // and a normal.
                    contactList.Add(new Contact(-depth));
                    bool acceptedByA = a.OnCollision == null || a.OnCollision(a, b, contactList);
                    bool acceptedByB = b.OnCollision == null || b.OnCollision(b, a, contactList);
                    if (acceptedByA && acceptedByB)
                        accepted.Add(new Geom[] { a, b });
                }

            foreach (Body body in bodies)
                if (body.Moves)
                {
                    Vector2 force = body.Force - body.LinearDragCoefficient * body.LinearVelocity;
                    body.LinearVelocity += (body.IgnoreGravity ? Vector2.Zero : Gravity) * dt + force * (dt / body.Mass);
                }

            foreach (Geom[] pair in accepted)
            {
                Vector2 normal;
                float depth;
                if (pair[0].IsDisposed || pair[1].IsDisposed || !Geom.CanTouch(pair[0], pair[1]) ||
                    !Geom.Collide(pair[0], pair[1], out normal, out depth))
                    continue;
                Resolve(pair[0], pair[1], normal, depth);
            }

            foreach (Body body in bodies)
                if (body.Moves)
                {
                    body.Position += body.LinearVelocity * dt;
                    if (!float.IsInfinity(body.MomentOfInertia))
                    {
                        // turns stay within [0, 2 pi), as SpikeTile's half turns count on
                        body.Rotation = (body.Rotation + body.AngularVelocity * dt) % MathHelper.TwoPi;
                        if (body.Rotation < 0)
                            body.Rotation += MathHelper.TwoPi;
                    }
                }

            for (int iteration = 0; iteration < 4; iteration++)
                foreach (Joint joint in joints)
                    joint.Apply();

            foreach (Body body in bodies)
                body.Force = Vector2.Zero;
        }

        // Stops the bodies' approach along the normal (with restitution and friction) and pushes them apart.
        static void Resolve(Geom a, Geom b, Vector2 normal, float depth)
        {
            // Only linear velocities change here, so a contact never spins a body in this stub.
            // Farseer 2.x applies the impulse at the contact points and so turns bodies through
            // their moments of inertia.
            Body bodyA = a.Body, bodyB = b.Body;
            float weightA = bodyA.InverseMass, weightB = bodyB.InverseMass;
            if (weightA + weightB == 0)
                return;

            Vector2 relative = bodyB.LinearVelocity - bodyA.LinearVelocity;
            float approach = Vector2.Dot(relative, normal);
            if (approach < 0)
            {
                float restitution = (a.RestitutionCoefficient + b.RestitutionCoefficient) / 2;
                float impulse = -(1 + restitution) * approach / (weightA + weightB);
                bodyA.LinearVelocity -= normal * impulse * weightA;
                bodyB.LinearVelocity += normal * impulse * weightB;

                Vector2 tangent = relative - approach * normal;
                if (tangent.LengthSquared() > 1e-8f)
                {
                    tangent.Normalize();
                    float friction = (a.FrictionCoefficient + b.FrictionCoefficient) / 2 * impulse;
                    float frictionImpulse = MathHelper.Clamp(-Vector2.Dot(relative, tangent) / (weightA + weightB), -friction, friction);
                    bodyA.LinearVelocity -= tangent * frictionImpulse * weightA;
                    bodyB.LinearVelocity += tangent * frictionImpulse * weightB;
                }
            }

            if (depth > 0)
            {
                Vector2 push = normal * (depth / (weightA + weightB));
                bodyA.Position -= push * weightA;
                bodyB.Position += push * weightB;
            }
        }

        internal static Vector2 Rotate(Vector2 vector, float angle)
        {
            float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
            return new Vector2(vector.X * cos - vector.Y * sin, vector.X * sin + vector.Y * cos);
        }
    }
}

namespace FarseerGames.FarseerPhysics.Dynamics
{
    public class Body
    {
        public Vector2 Position;
        public float Rotation;
        public Vector2 LinearVelocity;
        public float AngularVelocity;
        public Vector2 Force;
        public float Mass;
        public float MomentOfInertia;
        public float LinearDragCoefficient;
        public bool IsStatic;
        public bool IgnoreGravity;
        public bool Enabled = true;

        internal bool IsDisposed;

        internal Body(float mass, float momentOfInertia)
        {
            Mass = mass;
            MomentOfInertia = momentOfInertia;
        }

        internal bool Moves
        {
            get { return !IsStatic && Enabled && !IsDisposed; }
        }

        internal float InverseMass
        {
            get { return Moves ? 1 / Mass : 0; }
        }

        public void ApplyForce(Vector2 force)
        {
            Force += force;
        }

        public void ApplyAngularImpulse(float impulse)
        {
            AngularVelocity += impulse / MomentOfInertia;
        }

        public void Dispose()
        {
            IsDisposed = true;
        }
    }
}

namespace FarseerGames.FarseerPhysics.Collisions
{
    public delegate bool CollisionEventHandler(Geom geom1, Geom geom2, ContactList contactList);

    public class Contact
    {
        public float Separation;

        internal Contact(float separation)
        {
            Separation = separation;
        }
    }

    public class ContactList : List<Contact>
    {
    }

    /// <summary>
    /// The points of a polygon, relative to its body.
    /// </summary>
    public class Vertices : List<Vector2>
    {
        public Vertices() { }

        public Vertices(IEnumerable<Vector2> vertices)
            : base(vertices) { }

        /// <summary>
        /// The outline (convex hull) of a texture's opaque pixels.
        /// </summary>
        public static Vertices CreatePolygon(uint[] data, int width, int height)
        {
            // This takes the convex hull of each row's opaque span, so hollows in the outline are
            // filled. Farseer 2.x traces the texture's outline and can return a concave polygon.
            List<Vector2> corners = new List<Vector2>();
            for (int y = 0; y < height; y++)
            {
                int left = -1, right = -1;
                for (int x = 0; x < width; x++)
                    if ((data[y * width + x] >> 24) != 0)
                    {
                        if (left < 0)
                            left = x;
                        right = x;
                    }
                if (left < 0)
                    continue;
                corners.Add(new Vector2(left, y));
                corners.Add(new Vector2(left, y + 1));
                corners.Add(new Vector2(right + 1, y));
                corners.Add(new Vector2(right + 1, y + 1));
            }
            return ConvexHull(corners);
        }

        public Vector2 GetCentroid()
        {
            float area = 0;
            Vector2 centroid = Vector2.Zero;
            for (int i = 0; i < Count; i++)
            {
                Vector2 current = this[i], next = this[(i + 1) % Count];
                float cross = current.X * next.Y - next.X * current.Y;
                area += cross;
                centroid += (current + next) * cross;
            }
            return area == 0 ? Vector2.Zero : centroid / (3 * area);
        }

        internal static Vertices ConvexHull(List<Vector2> points)
        {
            points.Sort((p, q) => p.X != q.X ? p.X.CompareTo(q.X) : p.Y.CompareTo(q.Y));
            Vertices hull = new Vertices();
            for (int pass = 0; pass < 2; pass++)
            {
                int start = hull.Count;
                for (int i = 0; i < points.Count; i++)
                {
                    Vector2 point = points[pass == 0 ? i : points.Count - 1 - i];
                    while (hull.Count >= start + 2 && Cross(hull[hull.Count - 2], hull[hull.Count - 1], point) <= 0)
                        hull.RemoveAt(hull.Count - 1);
                    hull.Add(point);
                }
                hull.RemoveAt(hull.Count - 1);
            }
            return hull;
        }

        static float Cross(Vector2 origin, Vector2 a, Vector2 b)
        {
            return (a.X - origin.X) * (b.Y - origin.Y) - (a.Y - origin.Y) * (b.X - origin.X);
        }
    }

    public class Geom
    {
        public Body Body;
        public CollisionCategory CollisionCategories = CollisionCategory.All;
        public CollisionCategory CollidesWith = CollisionCategory.All;
        public CollisionEventHandler OnCollision;
        public object Tag;
        public float FrictionCoefficient = 0.2f;
        public float RestitutionCoefficient;
        public bool CollisionEnabled = true;

        internal bool IsDisposed;
        internal Vertices localVertices;
        Vector2 boundsMin, boundsMax;

        internal Geom(Body body, Vertices localVertices)
        {
            Body = body;
            this.localVertices = localVertices;
        }

        public void Dispose()
        {
            IsDisposed = true;
        }

        Vector2[] WorldVertices()
        {
            Vector2[] world = new Vector2[localVertices.Count];
            for (int i = 0; i < world.Length; i++)
                world[i] = Body.Position + PhysicsSimulator.Rotate(localVertices[i], Body.Rotation);
            return world;
        }

        internal void UpdateBounds()
        {
            boundsMin = new Vector2(float.MaxValue);
            boundsMax = new Vector2(float.MinValue);
            foreach (Vector2 vertex in WorldVertices())
            {
                boundsMin = Vector2.Min(boundsMin, vertex);
                boundsMax = Vector2.Max(boundsMax, vertex);
            }
        }

        internal bool BoundsTouch(Geom other)
        {
            float tolerance = PhysicsSimulator.ContactTolerance;
            return boundsMin.X <= other.boundsMax.X + tolerance && other.boundsMin.X <= boundsMax.X + tolerance &&
                boundsMin.Y <= other.boundsMax.Y + tolerance && other.boundsMin.Y <= boundsMax.Y + tolerance;
        }

        // Two geoms are tested when either one collides with the other's category.
        internal static bool CanCollide(Geom a, Geom b)
        {
            return CanTouch(a, b) && !(a.Body.IsStatic && b.Body.IsStatic) &&
                ((a.CollidesWith & b.CollisionCategories) != 0 || (b.CollidesWith & a.CollisionCategories) != 0);
        }

        internal static bool CanTouch(Geom a, Geom b)
        {
            return a.Body != b.Body && a.CollisionEnabled && b.CollisionEnabled &&
                a.Body.Enabled && b.Body.Enabled && !a.Body.IsDisposed && !b.Body.IsDisposed;
        }

        /// <summary>
        /// Separating axis test of two convex polygons: the normal (from a to b) and depth of least overlap.
        /// </summary>
        internal static bool Collide(Geom a, Geom b, out Vector2 normal, out float depth)
        {
            Vector2[] verticesA = a.WorldVertices(), verticesB = b.WorldVertices();
            normal = Vector2.Zero;
            depth = float.MaxValue;
            foreach (Vector2[] polygon in new Vector2[][] { verticesA, verticesB })
                for (int i = 0; i < polygon.Length; i++)
                {
                    Vector2 edge = polygon[(i + 1) % polygon.Length] - polygon[i];
                    Vector2 axis = Vector2.Normalize(new Vector2(edge.Y, -edge.X));
                    float minA, maxA, minB, maxB;
                    Project(verticesA, axis, out minA, out maxA);
                    Project(verticesB, axis, out minB, out maxB);
                    float overlap = Math.Min(maxA, maxB) - Math.Max(minA, minB);
                    if (overlap < -PhysicsSimulator.ContactTolerance)
                        return false;
                    if (overlap < depth)
                    {
                        depth = overlap;
                        normal = axis;
                    }
                }
            if (Vector2.Dot(Center(verticesB) - Center(verticesA), normal) < 0)
                normal = -normal;
            return true;
        }

        static void Project(Vector2[] vertices, Vector2 axis, out float min, out float max)
        {
            min = float.MaxValue;
            max = float.MinValue;
            foreach (Vector2 vertex in vertices)
            {
                float projection = Vector2.Dot(vertex, axis);
                min = Math.Min(min, projection);
                max = Math.Max(max, projection);
            }
        }

        static Vector2 Center(Vector2[] vertices)
        {
            Vector2 sum = Vector2.Zero;
            foreach (Vector2 vertex in vertices)
                sum += vertex;
            return sum / vertices.Length;
        }
    }
}

namespace FarseerGames.FarseerPhysics.Dynamics.Joints
{
    public abstract class Joint
    {
        internal Body Body1;
        internal Body Body2;
        internal bool IsDisposed;

        public void Dispose()
        {
            IsDisposed = true;
        }

        internal abstract void Apply();

        internal static Vector2 LocalAnchor(Body body, Vector2 worldAnchor)
        {
            return PhysicsSimulator.Rotate(worldAnchor - body.Position, -body.Rotation);
        }

        // The velocity of a body's point at offset r from its centre.
        internal static Vector2 PointVelocity(Body body, Vector2 r)
        {
            return body.LinearVelocity + body.AngularVelocity * new Vector2(-r.Y, r.X);
        }
    }

    /// <summary>
    /// Keeps one anchor point of two bodies together; they stay free to turn about it.
    /// </summary>
    public class RevoluteJoint : Joint
    {
        Vector2 localAnchor1, localAnchor2;

        internal RevoluteJoint(Body body1, Body body2, Vector2 anchor)
        {
            Body1 = body1;
            Body2 = body2;
            localAnchor1 = LocalAnchor(body1, anchor);
            localAnchor2 = LocalAnchor(body2, anchor);
        }

        internal override void Apply()
        {
            float weight1 = Body1.InverseMass, weight2 = Body2.InverseMass;
            if (weight1 + weight2 == 0)
                return;
            float share1 = weight1 / (weight1 + weight2), share2 = weight2 / (weight1 + weight2);

            Vector2 r1 = PhysicsSimulator.Rotate(localAnchor1, Body1.Rotation);
            Vector2 r2 = PhysicsSimulator.Rotate(localAnchor2, Body2.Rotation);
            Vector2 gap = (Body2.Position + r2) - (Body1.Position + r1);
            Body1.Position += gap * share1;
            Body2.Position -= gap * share2;

            Vector2 slip = PointVelocity(Body2, r2) - PointVelocity(Body1, r1);
            Body1.LinearVelocity += slip * share1;
            Body2.LinearVelocity -= slip * share2;
        }
    }

    /// <summary>
    /// Pins an anchor point of a body to the world; the body stays free to turn about it.
    /// </summary>
    public class FixedRevoluteJoint : Joint
    {
        Vector2 localAnchor, worldAnchor;

        internal FixedRevoluteJoint(Body body, Vector2 anchor)
        {
            Body1 = body;
            localAnchor = LocalAnchor(body, anchor);
            worldAnchor = anchor;
        }

        internal override void Apply()
        {
            if (!Body1.Moves)
                return;
            Vector2 r = PhysicsSimulator.Rotate(localAnchor, Body1.Rotation);
            Body1.Position = worldAnchor - r;
            Body1.LinearVelocity -= PointVelocity(Body1, r);
        }
    }
}

namespace FarseerGames.FarseerPhysics.Factories
{
    public class BodyFactory
    {
        public static readonly BodyFactory Instance = new BodyFactory();

        Body Add(PhysicsSimulator simulator, Body body)
        {
            simulator.bodies.Add(body);
            return body;
        }

        public Body CreateRectangleBody(PhysicsSimulator simulator, float width, float height, float mass)
        {
            return Add(simulator, new Body(mass, mass * (width * width + height * height) / 12));
        }

        public Body CreateCircleBody(PhysicsSimulator simulator, float radius, float mass)
        {
            return Add(simulator, new Body(mass, mass * radius * radius / 2));
        }

        public Body CreatePolygonBody(PhysicsSimulator simulator, Vertices vertices, float mass)
        {
            Vector2 min = new Vector2(float.MaxValue), max = new Vector2(float.MinValue);
            foreach (Vector2 vertex in vertices)
            {
                min = Vector2.Min(min, vertex);
                max = Vector2.Max(max, vertex);
            }
            // The moment of inertia comes from the vertices' bounding rectangle in this stub.
            // Farseer 2.x works it out from the polygon itself.
            return CreateRectangleBody(simulator, max.X - min.X, max.Y - min.Y, mass);
        }

        /// <summary>
        /// A new body with the model's mass and flags.
        /// </summary>
        public Body CreateBody(PhysicsSimulator simulator, Body model)
        {
            Body body = new Body(model.Mass, model.MomentOfInertia);
            body.LinearDragCoefficient = model.LinearDragCoefficient;
            body.IsStatic = model.IsStatic;
            body.IgnoreGravity = model.IgnoreGravity;
            return Add(simulator, body);
        }
    }

    public class GeomFactory
    {
        public static readonly GeomFactory Instance = new GeomFactory();

        Geom Add(PhysicsSimulator simulator, Geom geom)
        {
            simulator.geoms.Add(geom);
            return geom;
        }

        public Geom CreateRectangleGeom(PhysicsSimulator simulator, Body body, float width, float height)
        {
            return Add(simulator, new Geom(body, new Vertices(new Vector2[] {
                new Vector2(-width / 2, -height / 2), new Vector2(width / 2, -height / 2),
                new Vector2(width / 2, height / 2), new Vector2(-width / 2, height / 2) })));
        }

        public Geom CreateCircleGeom(PhysicsSimulator simulator, Body body, float radius, int edgeCount)
        {
            Vertices vertices = new Vertices();
            for (int i = 0; i < edgeCount; i++)
                vertices.Add(PhysicsSimulator.Rotate(new Vector2(radius, 0), MathHelper.TwoPi * i / edgeCount));
            return Add(simulator, new Geom(body, vertices));
        }

        /// <summary>
        /// A geom of the vertices' convex outline, centred on the body at its centroid.
        /// </summary>
        public Geom CreatePolygonGeom(PhysicsSimulator simulator, Body body, Vertices vertices, float collisionGridSize)
        {
            // This stub ignores collisionGridSize and reduces the shape to its convex hull. In
            // Farseer 2.x that argument sizes the distance grid the geom is tested with, which
            // lets concave shapes collide as they are.
            Vertices hull = Vertices.ConvexHull(new List<Vector2>(vertices));
            Vector2 centroid = hull.GetCentroid();
            for (int i = 0; i < hull.Count; i++)
                hull[i] -= centroid;
            return Add(simulator, new Geom(body, hull));
        }

        /// <summary>
        /// A new geom on the body with the model's shape, categories and surface.
        /// </summary>
        public Geom CreateGeom(PhysicsSimulator simulator, Body body, Geom model)
        {
            Geom geom = new Geom(body, model.localVertices);
            geom.CollisionCategories = model.CollisionCategories;
            geom.CollidesWith = model.CollidesWith;
            geom.FrictionCoefficient = model.FrictionCoefficient;
            geom.RestitutionCoefficient = model.RestitutionCoefficient;
            return Add(simulator, geom);
        }
    }

    public class JointFactory
    {
        public static readonly JointFactory Instance = new JointFactory();

        public RevoluteJoint CreateRevoluteJoint(Body body1, Body body2, Vector2 anchor)
        {
            return new RevoluteJoint(body1, body2, anchor);
        }

        public FixedRevoluteJoint CreateFixedRevoluteJoint(Body body, Vector2 anchor)
        {
            return new FixedRevoluteJoint(body, anchor);
        }
    }
}

// Namespaces of Farseer that the game's using lines name but whose members it does not call.
namespace FarseerGames.FarseerPhysics.Dynamics.Springs { }
namespace FarseerGames.FarseerPhysics.Mathematics { }
