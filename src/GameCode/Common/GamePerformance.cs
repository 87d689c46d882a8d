/*
 * Abstract base for scene behaviours that are started and left in groups. GoPerformance and
 * LeavePerformance find every loaded GamePerformance and handle those not tagged Global, while
 * GoGlobalPerformance and LeaveGlobalPerformance handle Global-tagged objects. Init runs OnInit
 * then OnEntry, and leaving runs UnRegisterAction then OnLeave. Awake registers actions as soon as
 * the object wakes, and Update forwards to OnUpdate each frame whether or not Init has run.
 */
using UnityEngine;
using System;
using GameCode.Util;

namespace GameCode.Common
{
    public abstract class GamePerformance : GameBaseObject,IGameAction
    {
        static GamePerformance[] performances;
        public static void GoPerformance()
        {          
            // Refreshed on each call, so objects created since the last call are included.
            performances = FindObjectsOfType<GamePerformance>();

            GameUtil.Array.ForEach<GamePerformance>(performances,(per)=> 
            {
                // Global-tagged objects are skipped here and handled by the Global methods
                // instead.
                if (per.tag != "Global")
                {
                    per.Init();
                }
            });          

        }

        public static void LeavePerformance()
        {
            performances = FindObjectsOfType<GamePerformance>();

            GameUtil.Array.ForEach<GamePerformance>(performances, (per) =>
            {
                if (per.tag != "Global")
                {
                    // Unregisters before OnLeave, pairing with the registration made in Awake.
                    per.UnRegisterAction();
                    per.OnLeave();
                }
            });

        }

        public static void GoGlobalPerformance()
        {
            // Only the first GamePerformance on each tagged object is initialised; objects without
            // one are skipped. Actions that LeaveGlobalPerformance unregistered are registered
            // again, once: the ones Awake registered are taken off first.
            GameUtil.Array.ForEach<GameObject>(GameObject.FindGameObjectsWithTag("Global"), (go) =>
            {
                var comp = go.GetComponent<GamePerformance>();
                if(comp != null)
                {
                    comp.UnRegisterAction();
                    comp.RegisterAction();
                    comp.Init();
                }

            });
        }
        public static void LeaveGlobalPerformance()
        {
            GameUtil.Array.ForEach<GameObject>(GameObject.FindGameObjectsWithTag("Global"), (go) =>
            {
                var comp = go.GetComponent<GamePerformance>();
                if(comp != null)
                {
                    comp.UnRegisterAction();
                    comp.OnLeave();
                }

            });
        }

        protected abstract void OnInit();
        protected abstract void OnEntry();
        protected abstract void OnUpdate();
        protected abstract void OnLeave();

        void Awake()
        {
            // Registration happens on wake-up, before any Init call.
            RegisterAction();
        }

        // Use this for initialization
        public void Init()
        {           
            // OnInit always runs before OnEntry.
            OnInit();
            OnEntry();
        }

        /// <summary>
        /// Empty by default; subclasses override this and UnRegisterAction as a pair.
        /// </summary>
        public virtual void RegisterAction()
        {

        }

        public virtual void UnRegisterAction()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            // Runs every frame from the start, so OnUpdate must cope with an object that has not
            // been initialised.
            OnUpdate();
        }

    }
}
