// Small working replacement of Standard Assets' FirstPersonController (UnityStandardAssets.Characters.FirstPerson):
// walks by the Horizontal/Vertical axes, sticks to the ground when grounded, falls by gravity in the air.
using UnityEngine;

namespace UnityStandardAssets.Characters.FirstPerson
{
    [RequireComponent(typeof(CharacterController))]
    public class FirstPersonController : MonoBehaviour
    {
        public float m_WalkSpeed = 5;
        public float m_StickToGroundForce = 10;
        public float m_GravityMultiplier = 2;
        public Vector3 m_MoveDir = Vector3.zero;
        CharacterController m_CharacterController;

        void Start()
        {
            m_CharacterController = GetComponent<CharacterController>();
        }

        void Update()
        {
            Vector3 move = transform.forward * Input.GetAxis("Vertical") + transform.right * Input.GetAxis("Horizontal");
            m_MoveDir.x = move.x * m_WalkSpeed;
            m_MoveDir.z = move.z * m_WalkSpeed;
            if (m_CharacterController.isGrounded)
                m_MoveDir.y = -m_StickToGroundForce;
            else
                m_MoveDir += Physics.gravity * m_GravityMultiplier * Time.deltaTime;
            m_CharacterController.Move(m_MoveDir * Time.deltaTime);
        }
    }
}
