/*
 * Drives one battle unit or building. StartUnit caches components, sets the attack reach from the
 * collider width and the attack speed factor, picks a random race or type when the test flags are
 * set, and then calls SetupUnit. SetupUnit applies the chosen race either as a fighting unit
 * (weapons and skin) or as a base (base stats, level and terrain). Each frame Update keeps the
 * target search going while the unit is alive, sinks the body into the ground and destroys it once
 * death is reached, and falls back to globalTarget when no target is left. Damage, GetDamage and
 * Shoot resolve melee hits, shots, dodge rolls, gold rewards and experience against the target
 * stored in aITarget.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using CymeRo.DB;
using CymeRo.Ability;

namespace CymeRo.System
{
    [AddComponentMenu("IPO N7 and guild Zalreria/System/Unit")]
    public class Unit : MonoBehaviour
    {
        [Tooltip("Основной скелет (как модель)")] public SkinnedMeshRenderer rootSkin;
        [Tooltip("Контроллер аниматора")] public AnimationController animationController;
        /// <summary>
        /// Seconds for the death sink; Update counts it down and destroys the object once it is no
        /// longer positive.
        /// </summary>
        [Tooltip("Время смерти")] public float timeDead;

        [Tooltip("Список рас")] public List<UnitRace> unitRaces;
        [Tooltip("Номер команды")] public int numberTeam;
        [Tooltip("Номер типа расы")] public int numberUnitRace;
        [Tooltip("Номер типа юнита")] public int numberUnitType;
        [Tooltip("Здоровье")] public float health;
        /// <summary>
        /// A hit lands only when a roll from 0 to 99 is greater than this value.
        /// </summary>
        [Tooltip("Уворот (где 1 = 1%)")] public int dodgeMelee;

        [Space]
        [Header("Юнит здание")]
        [Tooltip("Я здание")] public bool iAmBuilding;
        [Tooltip("Земля замка")] public GameObject baseTerrain;
        [HideInInspector] public GameObject curRaceTerrain;
        [Tooltip("База (если юнит здание)")] public Base thisBase;
        [HideInInspector] public float armor;
        [HideInInspector] public Weapon curWeapon;
        [HideInInspector] public Weapon curShield;
        [HideInInspector] public bool takeDamage;
        [HideInInspector] public bool isShoot;
        [HideInInspector] public float attackSpeedFactor;
        [HideInInspector] public GameObject effectBlood;
        [Tooltip("База юнита")] public Base myBase;
        public List<Ability_BonusStats> bonusStats;
        /// <summary>
        /// Gold given to the enemy base that kills this unit, before that base's reward bonus.
        /// </summary>
        [HideInInspector] public int myReward;

        [Space]
        [Header("Поиск пути")]
        [Tooltip("Зона поиска пути")] public TargetFinde targetFinde;
        [Tooltip("Радиус поиска цели")] public float targetFindeRadius;
        [Tooltip("Данные о цели")] public AITarget aITarget;
        [Tooltip("Глобальная цель")] public Transform globalTarget;
        /// <summary>
        /// Radius captured in StartUnit; Update compares against it to push later changes of
        /// targetFindeRadius into the search zone.
        /// </summary>
        private float oldTargetFindeRadius;
        /// <summary>
        /// Set to the collider's width in StartUnit and compared against the ground distance to the
        /// target in Damage.
        /// </summary>
        [HideInInspector] public float distanceAttack;

        [Space]
        [Header("Тест")]
        [Tooltip("Случайный номер расы")] public bool randonRace;
        [Tooltip("Случайный тип юнита")] public bool randomTypeUnit;

        private Rigidbody thisRigidbody;
        [HideInInspector] public Collider thisCollider;
        private Vector3 deadPos;

        [Space]
        [Header("Навигационная геометрия")]
        [Tooltip("Агент")] public NavMeshAgent navMeshAgent;
        [Tooltip("Обстракция")] public NavMeshObstacle navMeshObstacle;

        [Space]
        [Tooltip("Маникен в меню")] public bool isDummy;

        void Start()
        {
            // Buildings do not run StartUnit from Start; fighting units set themselves up here.
            if (!iAmBuilding) { StartUnit(); }
        }

        public void StartUnit()
        {
            thisRigidbody = GetComponent<Rigidbody>();
            thisCollider = GetComponent<Collider>();

            if (navMeshAgent == null) { navMeshAgent = GetComponent<NavMeshAgent>(); }
            if (navMeshObstacle == null) { navMeshObstacle = GetComponent<NavMeshObstacle>(); }

            // Multiplies the weapon's attackSpeed to get the cooldown in seconds; e.g. attackSpeed
            // 0.1 gives a 2 second cooldown.
            attackSpeedFactor = 20;
            distanceAttack = thisCollider.bounds.size.x;

            // Menu dummies get no AI target and no search zone setup.
            if (!isDummy)
            {
                aITarget = new AITarget();
                aITarget.unit = this;
                targetFinde.unit = this;

                oldTargetFindeRadius = targetFindeRadius;
                targetFinde.targetFindeZone.radius = targetFindeRadius;
            }

            if (randonRace) { numberUnitRace = Random.Range(0, unitRaces.Count); }
            // Uses the race chosen just above, so the type index is always in range for that
            // race's unitTypes.
            if (randomTypeUnit) { numberUnitType = Random.Range(0, unitRaces[numberUnitRace].unitTypes.Count); }

            SetupUnit();
        }

        void Update()
        {
            // Радиус цели
            if (!isDummy && oldTargetFindeRadius != targetFindeRadius)
            {
                // oldTargetFindeRadius is not refreshed here, so while the radius differs from its
                // starting value it is reassigned every frame.
                targetFinde.targetFindeZone.radius = targetFindeRadius;
            }

            // Проверка цели
            if (health > 0)
            {
                aITarget.CheckTarget();
            }

            // Смерть
            else
            {
                if (animationController != null)
                {
                    // At zero or less health the animator is told to play death; the steps below
                    // begin only once animationController reports isDead.
                    animationController.animationBehaviour = AnimationBehaviour.dead;
                }
            }

            // Мертвый
            if (animationController != null && animationController.isDead)
            {
                navMeshAgent.enabled = false;
                navMeshObstacle.enabled = false;

                thisRigidbody.useGravity = false;
                thisRigidbody.velocity = Vector3.zero;
                thisCollider.enabled = false;

                // Vector3.zero marks the sink point as unset; setting y to -1 makes it non-zero,
                // so the point is taken only once, on the first dead frame.
                if (deadPos == Vector3.zero)
                {
                    deadPos = transform.position;
                    deadPos.y = -1;
                }

                // The step grows as timeDead runs down; with timeDead 2 and a 0.02 second frame
                // the body moves 0.01 units toward deadPos.
                float timer = (Time.deltaTime / timeDead);
                transform.position = Vector3.MoveTowards(transform.position, deadPos, timer);

                if (timeDead > 0)
                {
                    timeDead = timeDead - Time.deltaTime;
                }
                else
                {
                    Destroy(gameObject);
                }
            }

            // Поиск целей
            if (!isDummy)
            {
                // Enemies are checked first; allies are checked only when no enemy is listed.
                if (targetFinde.enemyTarget.Count > 0) { targetFinde.CheckEnemyTarget(); }
                if (targetFinde.allyTarget.Count > 0 && targetFinde.enemyTarget.Count == 0) { targetFinde.CheckAllyTarget(); }
                // The && binds tighter than ||, so this means: no target at all, or a unit target
                // whose health is gone.
                if (aITarget.typeTarget == AITarget.TypeTarget.noTarget || aITarget.typeTarget == AITarget.TypeTarget.unit && aITarget.target.health <= 0)
                {
                    aITarget.FixedTarget(globalTarget);
                }
            }
        }

        // Установка юнита
        public void SetupUnit()
        {
            // The race entry is pointed at this unit before its setup calls run.
            unitRaces[numberUnitRace].unit = this;
            if (!iAmBuilding)
            {
                // Удаляем оружие и щит
                if (curWeapon != null) { Destroy(curWeapon.gameObject); }
                // The current weapon and shield are destroyed first, so running SetupUnit again
                // does not keep the old ones.
                if (curShield != null) { Destroy(curShield.gameObject); }

                // Устанавливаем параметры юнита
                unitRaces[numberUnitRace].FixedTypeUnit(numberUnitType, bonusStats);

                effectBlood = unitRaces[numberUnitRace].blodEffect;

                SetupSkin(unitRaces[numberUnitRace].unitTypes[numberUnitType].skinUnit);
            }
            else
            {
                // Устанавливаем параметры базы
                unitRaces[numberUnitRace].FixedTypeBase(bonusStats);

                thisBase.unitRace = unitRaces[numberUnitRace];
                // A building's base gets the race and starts at level 1.
                thisBase.LevelUpBase(1);

                baseTerrain.SetActive(false);

                if (curRaceTerrain != null)
                {
                    Destroy(curRaceTerrain);
                }

                // Any earlier race terrain is destroyed, the plain base terrain is hidden, and the
                // new race terrain is placed at the base terrain's position and rotation.
                curRaceTerrain = Instantiate(unitRaces[numberUnitRace].baseTerrain);
                curRaceTerrain.transform.position = baseTerrain.transform.position;
                curRaceTerrain.transform.rotation = baseTerrain.transform.rotation;
            }
        }

        // Установка скина
        private void SetupSkin(SkinnedMeshRenderer skin)
        {
            // Only the mesh and the first shared material are copied onto the root skin.
            rootSkin.sharedMesh = skin.sharedMesh;
            rootSkin.sharedMaterial = skin.sharedMaterial;
        }

        // Урон
        public void Damage()
        {
            // Without a live target reference the unit goes idle and its melee lock is cleared
            // after 0.1 seconds.
            if (aITarget.target != null && aITarget.targetTransform != null)
            {
                // The weapon sound plays on every call with a target, whether or not damage lands.
                curWeapon.PlayAudio(curWeapon.transform.position);

                Vector3 pos = transform.position;
                Vector3 targetPos = aITarget.targetTransform.position;
                pos.y = 0;
                targetPos.y = 0;
                // Distance is measured on the ground plane and reduced by 3; two units 5 apart
                // give 2, which hits when distanceAttack is at least 2.
                float distance = (Vector3.Distance(pos, targetPos) - 3);

                // Атака по ближнему полю
                if (!takeDamage && curWeapon.attackType == AttackType.melee)
                {
                    // takeDamage blocks another melee hit until UnTakeDamage clears it 0.3 seconds
                    // later.
                    takeDamage = true;
                    Invoke("UnTakeDamage", 0.3f);

                    // Damage is weapon attack minus target armor; at zero or below, or when out of
                    // reach, the lock is released at once and the unit goes idle.
                    float getDamage = (curWeapon.weaponCharacteristics.attack - aITarget.target.armor);
                    if (getDamage > 0 && distance <= distanceAttack)
                    {
                        GetDamage(getDamage);

                        curWeapon.cooldown = (curWeapon.weaponCharacteristics.attackSpeed * attackSpeedFactor);
                    }
                    else
                    {
                        takeDamage = false;
                        animationController.animationBehaviour = AnimationBehaviour.idle;
                    }
                }

                // Атака по дальнему полю
                if (isShoot)
                {
                    // isShoot, set by Shoot, is consumed here, so each shot applies damage at most
                    // once.
                    isShoot = false;

                    float getDamage = (curWeapon.weaponCharacteristics.attack - aITarget.target.armor);
                    if (getDamage > 0 && distance <= distanceAttack)
                    {
                        GetDamage(getDamage);

                        Invoke("EndShoot", 0.1f);
                    }
                    else
                    {
                        animationController.animationBehaviour = AnimationBehaviour.idle;
                    }
                }
            }
            else
            {
                animationController.animationBehaviour = AnimationBehaviour.idle;

                Invoke("UnTakeDamage", 0.1f);
                Invoke("EndShoot", 0.1f);
            }
        }

        // Получаем урон
        private void GetDamage(float getDamage)
        {
            // Example: with dodgeMelee 10 the rolls 11 to 99 hit, 89 out of 100.
            if (Random.Range(0, 100) > aITarget.target.dodgeMelee)
            {
                aITarget.target.health = (aITarget.target.health - getDamage);

                SpawnBloodSFX();

                // The gold check runs after each hit that lands and leaves the target at zero or
                // below.
                if (aITarget.target.health <= 0)
                {
                    // The reward bonus is the reward times rewardGoldBonus, rounded. A reward of
                    // 10 with bonus 1.5 gives 10 + 15 = 25 gold.
                    myBase.gold = (myBase.gold + aITarget.target.myReward + Mathf.RoundToInt(aITarget.target.myReward * myBase.curAIBehavior.rewardGoldBonus));
                }

                // Only a base that is not AI-controlled gathers experience: the damage dealt is
                // added to the base total and to the slot for this unit's type.
                if (!myBase.aI)
                {
                    myBase.totalExperienceBase += getDamage;
                    myBase.totalExperienceUnits[numberUnitType] += getDamage;
                }
            }
        }

        // Стрельба
        public void Shoot()
        {
            // Only ranged weapons shoot, and only when no earlier shot is still waiting for Damage
            // to consume isShoot.
            if (curWeapon.attackType == AttackType.range && aITarget.target != null && !isShoot)
            {
                isShoot = true;

                curWeapon.cooldown = (curWeapon.weaponCharacteristics.attackSpeed * attackSpeedFactor);

                Vector3 spawnPos = curWeapon.spawnShellPoint.position;
                GameObject newShell = Instantiate(curWeapon.weaponCharacteristics.shell);
                newShell.transform.position = spawnPos;

                // The Shell component is read from the spawned prefab's first child, so the shell
                // prefab needs one there.
                Shell shell = newShell.transform.GetChild(0).GetComponent<Shell>();
                shell.unit = this;
                shell.target = aITarget.target;

                Vector3 nextPos = aITarget.targetTransform.position;
                // The shell is aimed 2 units above the target's position.
                nextPos.y = nextPos.y + 2;

                shell.StartShell(nextPos);
            }
        }

        private void SpawnBloodSFX()
        {
            if (aITarget.target.effectBlood != null)
            {
                // The blood effect is the target's own effect, placed 0.75 units back along the
                // attacker's facing and 1.5 units up.
                Vector3 pos = aITarget.targetTransform.position + (-transform.forward * 0.75f);
                pos.y = pos.y + 1.5f;
                GameObject newBlood = Instantiate(aITarget.target.effectBlood);
                newBlood.transform.position = pos;
                newBlood.SetActive(true);
            }
        }

        private void UnTakeDamage()
        {
            takeDamage = false;
            animationController.animationBehaviour = AnimationBehaviour.idle;
        }

        private void EndShoot()
        {
            animationController.animationBehaviour = AnimationBehaviour.idle;
        }

        public void Stop()
        {
            navMeshAgent.enabled = false;
            animationController.animationBehaviour = AnimationBehaviour.idle;

            // Disabling the component stops Update, so target search and death handling stop too.
            enabled = false;
        }
    }
}
