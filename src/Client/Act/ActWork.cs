namespace Client.Act
{
    /// <summary>
    /// A piece of work that ActWorkManager starts, updates each frame until it is finished, and ends.
    /// </summary>
    public class ActWork
    {
        public bool IsFinished { get; protected set; }

        public virtual void Start()
        {
        }

        public virtual void Update()
        {
        }

        public virtual void End()
        {
        }
    }
}
