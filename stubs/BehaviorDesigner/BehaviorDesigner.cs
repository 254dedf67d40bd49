// Stand-in for Behavior Designer: tasks, shared variables, Selector/Sequence and the BehaviorTree component that ticks a tree built in code.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

namespace BehaviorDesigner.Runtime
{
    public class SharedVariable<T>
    {
        public T Value;
    }

    public class SharedFloat : SharedVariable<float> { }

    public class SharedVector3 : SharedVariable<Vector3> { }

    /// <summary>Runs its tree once per frame: each task's OnAwake at Start, then the root's tick.</summary>
    public class BehaviorTree : MonoBehaviour
    {
        public Task Root;

        void Start()
        {
            if (this.Root != null)
                this.Root.Awake(this);
        }

        void Update()
        {
            if (this.Root != null)
                this.Root.Tick();
        }
    }
}

namespace BehaviorDesigner.Runtime.Tasks
{
    public enum TaskStatus { Failure, Success, Running }

    public abstract class Task
    {
        protected GameObject gameObject;
        protected Transform transform;
        private BehaviorTree _owner;
        private bool _running;

        public virtual void OnAwake() { }
        public virtual void OnStart() { }
        public virtual TaskStatus OnUpdate() { return TaskStatus.Success; }
        public virtual void OnEnd() { }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return this._owner.StartCoroutine(routine);
        }

        internal virtual void Awake(BehaviorTree owner)
        {
            this._owner = owner;
            this.gameObject = owner.gameObject;
            this.transform = owner.transform;
            this.OnAwake();
        }

        /// <summary>OnStart when it begins, OnUpdate, and OnEnd once it no longer runs.</summary>
        internal TaskStatus Tick()
        {
            if (!this._running)
            {
                this._running = true;
                this.OnStart();
            }
            TaskStatus status = this.OnUpdate();
            if (status != TaskStatus.Running)
                this.Abort();
            return status;
        }

        internal virtual void Abort()
        {
            if (!this._running)
                return;
            this._running = false;
            this.OnEnd();
        }
    }

    public abstract class Action : Task { }

    public abstract class Conditional : Task { }

    /// <summary>Ticks its children from the first each frame; a branch left running is ended when another answers.</summary>
    public abstract class Composite : Task
    {
        public List<Task> Children = new List<Task>();
        private int _last = -1;

        protected abstract bool Continues(TaskStatus status);

        internal override void Awake(BehaviorTree owner)
        {
            base.Awake(owner);
            foreach (Task child in this.Children)
                child.Awake(owner);
        }

        /// <summary>
        /// Children are ticked from the first each frame, so an earlier child that now answers ends
        /// the one left running; Behavior Designer instead resumes a running child without
        /// re-checking earlier ones unless conditional aborts are set.
        /// </summary>
        public override TaskStatus OnUpdate()
        {
            TaskStatus status = TaskStatus.Failure;
            int i = 0;
            for (; i < this.Children.Count; i++)
            {
                status = this.Children[i].Tick();
                if (!this.Continues(status))
                    break;
            }
            if (this._last >= 0 && this._last != i && this._last < this.Children.Count)
                this.Children[this._last].Abort();
            this._last = i;
            return status;
        }

        internal override void Abort()
        {
            foreach (Task child in this.Children)
                child.Abort();
            base.Abort();
        }
    }

    public class Selector : Composite
    {
        protected override bool Continues(TaskStatus status) { return status == TaskStatus.Failure; }
    }

    public class Sequence : Composite
    {
        protected override bool Continues(TaskStatus status) { return status == TaskStatus.Success; }
    }
}
