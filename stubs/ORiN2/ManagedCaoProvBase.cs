// Stand-in for the CAO host's managed provider base classes (ORiN2.ManagedCaoProvBase).
// It holds only what the provider derives from, overrides or calls, and the host's side that a
// host or a test calls: Initialize, the Add methods, Execute and Dispose.
using System;
using System.Collections.Generic;

namespace ORiN2.ManagedCaoProvBase
{
    public abstract class CaoManagedProvBase : IDisposable
    {
        public string Name { get; private set; }

        public CaoManagedProvBase Parent { get; private set; }

        public abstract int Attribute { get; }

        public abstract string Help { get; }

        /// <summary>
        /// The host's call: sets Name and Parent, then lets the provider initialise the object.
        /// </summary>
        public void Initialize(string bstrName, string bstrOption, CaoManagedProvBase parent)
        {
            Name = bstrName;
            Parent = parent;
            FinalInitialize(bstrName, bstrOption, parent);
        }

        public void Dispose()
        {
            DisposeManagedObjects();
            DisposeUnmanagedObjects();
        }

        protected abstract void FinalInitialize(string bstrName, string bstrOption, CaoManagedProvBase parent);

        protected abstract void DisposeManagedObjects();

        protected abstract void DisposeUnmanagedObjects();

        /// <summary>
        /// Initialises a child that a Create method returned, with this object as its parent.
        /// </summary>
        protected T AddChild<T>(T child, string bstrName, string bstrOption) where T : CaoManagedProvBase
        {
            child.Initialize(bstrName, bstrOption, this);
            return child;
        }
    }

    public abstract class CaoManagedProvVariableBase : CaoManagedProvBase
    {
        public abstract int Microsecond { get; }

        public abstract object Value { get; set; }
    }

    /// <summary>
    /// What the controller, robot, task and extension objects share: commands and variables.
    /// </summary>
    public abstract class CaoManagedProvObjectBase : CaoManagedProvBase
    {
        public object Execute(string bstrCommand, object vntParam)
        {
            return FinalExecute(bstrCommand, vntParam);
        }

        public CaoManagedProvVariableBase AddVariable(string bstrName, string bstrOption)
        {
            return AddChild(CreateVariable(bstrName, bstrOption), bstrName, bstrOption);
        }

        public abstract object get_VariableNames(string bstrOption);

        protected abstract object FinalExecute(string bstrCommand, object vntParam);

        protected abstract CaoManagedProvVariableBase CreateVariable(string name, string option);
    }

    public abstract class CaoManagedProvControllerBase : CaoManagedProvObjectBase
    {
        private static readonly HashSet<Type> registeredTypes = new HashSet<Type>();

        /// <summary>
        /// The provider types registered with the host.
        /// </summary>
        public static IEnumerable<Type> RegisteredTypes
        {
            get { return registeredTypes; }
        }

        public static void RegisterFunction(Type t)
        {
            registeredTypes.Add(t);
        }

        public static void UnregisterFunction(Type t)
        {
            registeredTypes.Remove(t);
        }

        public CaoManagedProvFileBase AddFile(string bstrName, string bstrOption)
        {
            return AddChild(CreateFile(bstrName, bstrOption), bstrName, bstrOption);
        }

        public CaoManagedProvRobotBase AddRobot(string bstrName, string bstrOption)
        {
            return AddChild(CreateRobot(bstrName, bstrOption), bstrName, bstrOption);
        }

        public CaoManagedProvTaskBase AddTask(string bstrName, string bstrOption)
        {
            return AddChild(CreateTask(bstrName, bstrOption), bstrName, bstrOption);
        }

        public CaoManagedProvExtensionBase AddExtension(string bstrName, string bstrOption)
        {
            return AddChild(CreateExtension(bstrName, bstrOption), bstrName, bstrOption);
        }

        protected abstract CaoManagedProvFileBase CreateFile(string name, string option);

        protected abstract CaoManagedProvRobotBase CreateRobot(string name, string option);

        protected abstract CaoManagedProvTaskBase CreateTask(string name, string option);

        protected abstract CaoManagedProvExtensionBase CreateExtension(string name, string option);
    }

    public abstract class CaoManagedProvRobotBase : CaoManagedProvObjectBase
    {
        public abstract object ID { get; set; }

        public abstract void Accelerate(int lAxis, float fAccel, float fDecel);

        public abstract void Change(string bstrName);

        public abstract void Chuck(string bstrOption);

        public abstract void Drive(int lNo, float fMov, string bstrOpt);

        public abstract void GoHome();

        public abstract void Halt(string bstrOption);

        public abstract void Hold(string bstrOption);

        public abstract void Move(int lComp, object vntPose, string bstrOpt);

        public abstract void Rotate(object vntRotSuf, float fDeg, object vntPivot, string bstrOpt);

        public abstract void Speed(int lAxis, float fSpeed);

        public abstract void Unchuck(string bstrOption);

        public abstract void Unhold(string bstrOption);
    }

    public abstract class CaoManagedProvTaskBase : CaoManagedProvObjectBase
    {
        public abstract object ID { get; set; }

        public abstract string FileName { get; }

        public abstract void Delete(string bstrOption);

        public abstract void Start(int lMode, string bstrOption);

        public abstract void Stop(int lMode, string bstrOption);
    }

    public abstract class CaoManagedProvExtensionBase : CaoManagedProvObjectBase
    {
    }

    public abstract class CaoManagedProvFileBase : CaoManagedProvBase
    {
        public object Execute(string bstrCommand, object vntParam)
        {
            return FinalExecute(bstrCommand, vntParam);
        }

        public CaoManagedProvFileBase AddFile(string bstrName, string bstrOption)
        {
            return AddChild(CreateFile(bstrName, bstrOption), bstrName, bstrOption);
        }

        public abstract int Size { get; }

        public abstract string Type { get; }

        public abstract object DateLastModified { get; }

        public abstract string Path { get; }

        public abstract object Value { get; set; }

        public abstract object get_FileNames(string bstrOption);

        public abstract void Copy(string bstrName, string bstrOption);

        public abstract void Move(string bstrName, string bstrOption);

        public abstract void Delete(string bstrOption);

        protected abstract object FinalExecute(string bstrCommand, object vntParam);

        protected abstract CaoManagedProvFileBase CreateFile(string name, string option);
    }
}
