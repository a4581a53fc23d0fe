using Reflex.Attributes;
using UnityEngine;

namespace Normerix.UniqueId
{
    /// <summary>
    /// Registers its GameObject under an id. An inactive object registers at injection (it may
    /// never start); at Start every object registers anew, so triggers that found it inactive look
    /// up its now active, set-up controls again. The object unregisters when destroyed.
    /// </summary>
    public class ObjectId : MonoBehaviour
    {
        [SerializeField] private string id;

        private ObjectIdsRepository _repository;

        [Inject]
        private void Construct(ObjectIdsRepository repository)
        {
            _repository = repository;
            if (!gameObject.activeInHierarchy)
                _repository.Register(id, gameObject);
        }

        private void Start()
        {
            _repository.Unregister(id, gameObject);
            _repository.Register(id, gameObject);
        }

        private void OnDestroy()
        {
            _repository?.Unregister(id, gameObject);
        }
    }
}
