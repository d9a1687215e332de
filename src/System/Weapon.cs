/*
 * Weapon template component. SetupWeapon copies weaponObject onto one humanoid bone of the unit's
 * animator, applies the position and rotation offsets, and registers the copy's Weapon on the unit
 * as curWeapon (also setting the animator's WeaponType) or, for shields, as curShield with its
 * armor added to the unit. Update counts the cooldown down, and PlayAudio plays a randomly picked
 * clip through a short-lived audio player object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CymeRo.System
{
    [AddComponentMenu("IPO N7 and guild Zalreria/System/Weapon")]
    public class Weapon : MonoBehaviour
    {
        [Tooltip("Префаб оружия")] public GameObject weaponObject;
        [Tooltip("Тип оружия")] public WeaponType weaponType;
        [Tooltip("Тип атаки")] public AttackType attackType;
        [Tooltip("Кость прикрепления")] public UnityBone unityBone;
        [Tooltip("Позиция смещения")] public Vector3 offsetPosition;
        [Tooltip("Поворот появления")] public Vector3 spawnRotation;

        [Space]
        [Tooltip("Характеристики")] public WeaponCharacteristics weaponCharacteristics;
        [Tooltip("Точка появления снаряда")] public Transform spawnShellPoint;
        /// <summary>
        /// Set by Unit after an attack as attackSpeed times the unit's factor, then counted down
        /// every frame.
        /// </summary>
        [Tooltip("Остывание")] public float cooldown;

        [Space]
        [Header("Звук")]
        [Tooltip("Объект проигрывателя звука")] public GameObject audioPlayer;
        [Tooltip("Аудио клипы")] public List<AudioClip> audioClips;

        [HideInInspector] public Unit unit;
        [HideInInspector] public GameObject newWeapon;

        public enum UnityBone
        {
            leftHand,
            rightHand,
            leftForearm,
            rightForearm
        }

        private void Update()
        {
            // Кулдаун
            if(cooldown >= 0)
            {
                // The count stops once it drops below zero, so it settles just under 0 rather than
                // exactly at 0.
                cooldown = cooldown - Time.deltaTime;
            }
        }

        // Установка оружия
        public void SetupWeapon(Animator animator)
        {
            // Each UnityBone value maps to one humanoid bone, and the copy is parented to that
            // bone.
            Transform bone = null;

            if(unityBone == UnityBone.leftHand)
            {
                bone = animator.GetBoneTransform(HumanBodyBones.LeftHand);
            }

            if (unityBone == UnityBone.rightHand)
            {
                bone = animator.GetBoneTransform(HumanBodyBones.RightHand);
            }

            if (unityBone == UnityBone.leftForearm)
            {
                bone = animator.GetBoneTransform(HumanBodyBones.LeftLowerArm);
            }

            if (unityBone == UnityBone.rightForearm)
            {
                bone = animator.GetBoneTransform(HumanBodyBones.RightLowerArm);
            }

            newWeapon = Instantiate(weaponObject);

            if (unit.isDummy) { newWeapon.layer = 13; }

            newWeapon.transform.parent = bone;
            newWeapon.transform.localPosition = offsetPosition;
            Quaternion offsetRotation = Quaternion.Euler(spawnRotation.x, spawnRotation.y, spawnRotation.z);
            newWeapon.transform.localRotation = offsetRotation;

            // The unit gets the Weapon component of the new copy, not this template, so the copy's
            // own cooldown and sounds are used from then on.
            if (weaponType != WeaponType.shield)
            {
                unit.curWeapon = newWeapon.transform.GetComponent<Weapon>();
                // The weapon type's enum value is passed to the animator as an integer.
                unit.animationController.animator.SetInteger("WeaponType", (int)weaponType);
            }
            else
            {
                // Each shield setup adds its armor to the unit's armor.
                unit.armor = (unit.armor + weaponCharacteristics.armor);
                unit.curShield = newWeapon.transform.GetComponent<Weapon>();
            }
        }

        private RandomNextValue randomNextValue = new RandomNextValue();

        // Проигрывание аудио
        public void PlayAudio(Vector3 currentPosition)
        {
            // A clip index is drawn for each call; the audio object is destroyed 3 seconds after
            // spawning and plays at volume 0.25.
            int ran = randomNextValue.NextRandom(0, audioClips.Count);

            GameObject newAudioVisial = Instantiate(audioPlayer);
            newAudioVisial.transform.position = currentPosition;

            Destroy(newAudioVisial, 3);

            AudioPlayer audioPlayer1 = newAudioVisial.GetComponent<AudioPlayer>();
            audioPlayer1.volume = 0.25f;
            audioPlayer1.AudioPlay(audioClips[ran]);
        }
    }
}
