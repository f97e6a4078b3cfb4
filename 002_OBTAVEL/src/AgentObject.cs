using UnityEngine;

namespace OBTAVEL
{
    /// <summary>
    /// Класс для создания Agent.
    /// Agents - серисные объекты создаваемые только один раз.
    /// Объекты данного класса гарантируют существование узкого класса, на котором будет лежать скрип.
    /// </summary>
    /// <typeparam name="T">Subscript class</typeparam>
    public abstract class AgentObject<T> : MonoBehaviour where T : AgentObject<T>
    {
        /// <summary>
        /// Инстанс текущего класса
        /// </summary>
        protected static T agent;

        // обрабатываем случай неправильного создания объекта
        protected void Awake()
        {
            // The cast to object compares references only, skipping Unity's overloaded null check,
            // so a destroyed but still assigned agent still counts as present until OnDestroy
            // clears it.
            if ((object)agent == null)
            {
                agent = (T)this;
            }
            else
            {
                // A second instance removes only this component, not its GameObject, so other
                // components on a duplicate survive.
                Destroy(this);
            }
        }

        // обработка при удалении объекта - чистка статической переменной
        protected void OnDestroy()
        {
            // Only the registered instance clears the static field; destroying a rejected
            // duplicate must not drop the live agent.
            if ((object)agent == (object)this)
            {
                agent = null;
            }
        }

        /// <summary>
        /// проверка существования экземпляра - должен быть вызван из декоратора
        /// </summary>
        protected static void CheckAgent()
        {
            // Creates the component directly on the shared container, so subclasses without a
            // prefab still get exactly one instance.
            if ((object)agent == null)
            {
                ServiceContainer.AddComponent<T>();
            }
        }

        /// <summary>
        /// Сложная проверка на существование агента и если его нет - создание его из префаба в gameObject
        /// </summary>
        /// <param name="prefab_path">Путь до префаба в папки Resources</param>
        /// <returns>объект агента существует</returns>
        protected static bool CheckAgent(string prefab_path)
        {
            if ((object)agent == null)
            {
                GameObject prefab = Resources.Load<GameObject>(prefab_path);
                if (prefab)
                {
                    // The prefab's own Awake is expected to register the agent; if the prefab
                    // lacks a T component, agent stays null while this still returns true.
                    ServiceContainer.Instantiate(prefab);
                }
                else
                {
                    Debug.LogError(typeof(T).ToString() + ": Prefab not found to path " + prefab_path);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Сложная проверка на существование агента и если его нет - создание его из префаба в gameObject
        /// </summary>
        /// <param name="prefab_path">Путь до префаба в папки Resources</param>
        /// <param name="add_beginning">Добавлять вначало списка потомков</param> 
		/// <returns>объект агента существует</returns>
        protected static bool CheckUIAgent(string prefab_path, bool add_beginning = false)
        {
            if ((object)agent == null)
            {
                GameObject prefab = Resources.Load<GameObject>(prefab_path);
                if (prefab)
                {
                    // add_beginning puts the new UI first among the canvas children, so it draws
                    // under later siblings.
                    ServiceContainer.InstantiateUI(prefab, add_beginning);
                }
                else
                {
                    Debug.LogError(typeof(T).ToString() + ": Prefab not found to path " + prefab_path);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Уничтожение объекта. Внимание! На контейнере сервисов (ServiceContainer) игрнорируется и ведет к записи в Log.
        /// </summary>
        public new static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public new static void Destroy(Object obj, float delay)
        {
            // Only the container GameObject itself is protected; its components and children can
            // still be destroyed through here.
            if (obj is GameObject && (object)obj == (object)ServiceContainer.gameObject)
            {
                Debug.LogError("It is impossible to destroy a service container!");
                return;
            }
            Object.Destroy(obj, delay);
        }

        /// <summary>
        /// Compares the reference only, so a Unity-destroyed agent that is still referenced still
        /// tests as true.
        /// </summary>
        public static implicit operator bool(AgentObject<T> agent) // for correct checkin exist method  "if(agent)"
        {
            return (object)agent != null;
        }
    }
}
