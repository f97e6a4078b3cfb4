using System.Collections.Generic;
using System.Linq;
using UnityEngine;


namespace Gamelogic
{
    /// <summary>
    /// Generates batches of elements from a given template batch (or 
    /// no template if the default constructor is used.
    /// </summary>
    /// <typeparam name="T">The generic type.</typeparam>
    public class BatchGenerator<T> : IGenerator<IEnumerable<T>>
    {
        public List<T> batchTemplate;

        public BatchGenerator()
        {
            batchTemplate = new List<T>();
        }

        /// <summary>
        /// The input is copied with ToList, so changing the source afterwards does not change the
        /// template.
        /// </summary>
        public BatchGenerator(IEnumerable<T> batchTemplate)
        {
            this.batchTemplate = batchTemplate.ToList();
        }


        public void Add(T batchElement)
        {
            batchTemplate.Add(batchElement);
        }

        public void Remove(T batchElement)
        {
            batchTemplate.Remove(batchElement);
        }

        /// <summary>
        /// Returns the live template list itself, so changes made by callers or by Add/Remove show
        /// up in every batch already returned.
        /// </summary>
        public IEnumerable<T> Next()
        {
            return batchTemplate; //NB mutable
        }

        object IGenerator.Next()
        {
            return Next();
        }
    }
}
