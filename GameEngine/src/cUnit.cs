using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace GameEngine
{
    public class cBaseUnit
    {
        /// <summary>
        /// Units start turned a quarter turn about Y, so a model drawn with zero rotation faces
        /// along a different axis.
        /// </summary>
        public Vector3 Rotation = new Vector3(0, -MathHelper.PiOver2, 0);
        public Vector3 RotationAmount = Vector3.Zero;
        public Vector3 Position = Vector3.Zero;
        public Matrix MatrixRotation = new Matrix();
        public float Scale = 1f;

        public Microsoft.Xna.Framework.Graphics.Model UnitModel;
        /// <summary>
        /// Sized to the model's bone count in Load; stays null until a model is loaded.
        /// </summary>
        public Matrix[] boneTransforms;


        /// <summary>
        /// Loads a model.
        /// </summary>
        /// <param name="Name"></param>
        protected virtual void Load(string Name)
        {
            UnitModel = cGameEngine.Content.Load<Model>(Name);
            boneTransforms = new Matrix[UnitModel.Bones.Count];
        }

    }
    public class cUnit : cBaseUnit
    {
        protected float mHitpoints = 100f;
        protected float mHitpointsMax = 100f;
        public int ID = 0;
        public float AlphaValue = 1f;
        public bool DeleteMe = false;
        public bool AffectedByGravity = true;
        public float Tilt = 0f;
        public Vector3 DesiredPosition = Vector3.Zero;
        public Vector3 Velocity = Vector3.Zero;
        /// <summary>
        /// This is the value is used to determine if object is above the terrain.
        /// </summary>
        public float Altitude = -1f;
        /// <summary>
        /// This is the value is used to determine if object is in front of the camera.
        /// </summary>
        public float ForwardDistance = -1f;
        /// <summary>
        /// This is the value is used to determine if object is in back of the camera.
        /// </summary>
        public float BackwardDistance = -1f;
        /// <summary>
        /// This is the object's container.
        /// </summary>
        public BoundingBox HitBox = new BoundingBox();

        /// <summary>
        /// Update and every draw pass forward to this state machine, so states run in step with the
        /// unit.
        /// </summary>
        public cStateMachine SM = new cStateMachine();

        public float Hitpoints { get { return mHitpoints; } }
        /// <summary>
        /// Sets both maximum and current hit points, so a unit always starts at full health.
        /// </summary>
        public void InitHitpoints(float Amount)
        {

            mHitpointsMax = Amount;
            mHitpoints = mHitpointsMax;
        }

        /// <summary>
        /// Repairs an object by the given amount, up to its maximum hitpoints.
        /// </summary>
        /// <param name="Amount"></param>
        public virtual void Repair(float Amount)
            {
                mHitpoints += Amount;
                // Hit points are capped at the maximum so repairs never overheal.
                if (mHitpoints > mHitpointsMax)
                    mHitpoints = mHitpointsMax;
            }
        /// <summary>
        /// Damages an object by the given amount, down to zero hitpoints.
        /// </summary>
        /// <param name="Amount"></param>
        public virtual void Damage(float Amount)
        {
            mHitpoints -= Amount;
            // Hit points are clamped at zero; a negative amount raises hit points here with no
            // upper cap.
            if (mHitpoints <= 0)
                mHitpoints = 0;
        }

        /// <summary>
        /// Call to initialize a new object.
        /// </summary>
        public virtual void Initialize()
        {

        }

        /// <summary>
        /// Loads a model.
        /// </summary>
        /// <param name="Name"></param>
        protected override void Load(string Name)
        {
            base.Load(Name);
        }

        /// <summary>
        /// Shared counter across all units, so the first unit gets ID 1 and ID 0 never belongs to a
        /// constructed unit.
        /// </summary>
        static int NextID = 0;
        public cUnit()
        {
            NextID++;
            ID = NextID;
        }
        /// <summary>
        /// Updates the object's logic.
        /// </summary>
        public virtual void Update()
        {
            SM.Update();

            // Velocity and RotationAmount are per-call steps, not per-second rates, so movement
            // speed depends on how often Update runs.
            Position += Velocity;
            Rotation += RotationAmount;
        }
        /// <summary>
        /// Draws the object in 2D mode before the 3D stuff gets drawn.
        /// </summary>
        public virtual void Draw2D()
        {
            SM.Draw2D();
        }
        /// <summary>
        /// Draws the object.
        /// </summary>
        public virtual void Draw3D()
        {
            // XNA multiplies row vectors, so rotation about X, then Z, then Y is applied first,
            // then scale, then translation; reordering moves or skews the model.
            Matrix transforms = Matrix.CreateRotationX(Rotation.X) * Matrix.CreateRotationZ(Rotation.Z) * Matrix.CreateRotationY(Rotation.Y) * Matrix.CreateScale(Scale) * Matrix.CreateTranslation(Position);
            cGameEngine.DrawModel(UnitModel, transforms);
            SM.Draw3D();
        }
        /// <summary>
        /// Draws the objects 2D textures that need to be drawn after the 3D objects have been drawn in 3D mode.
        /// </summary>
        public virtual void Draw2DAfter3D()
        {
            SM.Draw2DAfter3D();
        }
    }
}
