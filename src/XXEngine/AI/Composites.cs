/*
 * Defines the two ordered composites. Selector ticks children in order until one does not fail,
 * and Sequence until one does not succeed. Each keeps its index between updates, so a RUNNING
 * child is resumed without ticking the earlier ones again, and OnInitialize sets the index back to
 * zero.
 */
using System;
using UnityEngine;

namespace XXEngine.AI
{
    // 组合节点

    // 选择器
    public class Selector : Composite
    {
        protected int
            CurrentIndex;

        public Selector()
        {
            
        }

        public override void OnInitialize()
        {
            base.OnInitialize();
            CurrentIndex = 0;
        }
        public override Status Update()
        {
            while (true)
            {
                // Children must not be empty: index 0 is read before Count is checked.
                var child = Children[CurrentIndex];
                var result = child.Tick();
                if (result != Status.FAILURE)
                {
                    return result;
                }
                CurrentIndex++;
                if (CurrentIndex == Children.Count)
                {
                    return Status.FAILURE;
                }
            }
        }
    }

    //序列
    public class Sequence : Composite
    {
        private int _currentIndex;
        public Sequence()
        {

        }

        public override void OnInitialize()
        {
            base.OnInitialize();
            _currentIndex = 0;
        }
        public override Status Update()
        {
            while (true)
            {
                var child = Children[_currentIndex];
                var result = child.Tick();
                // With three children where the third is RUNNING, this returns RUNNING with the
                // index at 2, and the next Update resumes there.
                if (result != Status.SUSCCESS)
                {
                    return result;
                }

                _currentIndex++;
                if (_currentIndex == Children.Count)
                {
                    return Status.SUSCCESS;    
                }
            }
        }


        public override void OnTerminate(Status status)
        {
            base.OnTerminate(status);
        }
    }
}
