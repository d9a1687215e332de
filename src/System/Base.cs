/*
 * Runs one side's economy during a battle: gold income, a unit production queue, a base-upgrade
 * queue and, when aI is set, timed automatic orders. Call SetupUser before SetupBase, because the
 * bonus lookup reads the user's learned abilities unless aI is set. Call SetupBase before
 * activating, because Update needs curAIBehavior. Orders pay gold at once and join a queue; Update
 * counts down the front item and spawns units that march on the enemy base.
 */
using System.Collections.Generic;
using CymeRo.Ability;
using CymeRo.DB;
using UnityEngine;

namespace CymeRo.System
{
    /// <summary>
    /// База: золото, очередь юнитов и очередь улучшения здания, компьютерный игрок
    /// </summary>
    [AddComponentMenu("IPO N7 and guild Zalreria/System/Base")]
    public class Base : MonoBehaviour
    {
        [Tooltip("Здание базы")] public Unit thisBase;
        [Tooltip("Вражеская база")] public Base enemyBase;
        [Tooltip("Префаб юнита")] public GameObject unitPrefab;
        [Tooltip("Точка появления юнитов")] public Transform spawnPoint;
        [Tooltip("Золото")] public int gold;
        [Tooltip("Доход золота в секунду за уровень базы")] public int incomeGold = 5;
        [Tooltip("Уровень базы")] public int levelBase;
        [HideInInspector] public UnitRace unitRace;
        [HideInInspector] public User thisUser;
        [Tooltip("Юниты базы")] public List<Unit> unitGroup = new List<Unit>();

        [Space]
        [Header("Компьютер")]
        [Tooltip("Управляет компьютер")] public bool aI;
        [Tooltip("Бонус компьютера")] public float bonusAI;
        [Tooltip("Сложность")] public AIComplexity aIComplexity;
        [Tooltip("Поведения по сложности")] public AIBehavior[] aIBehaviors;
        [Tooltip("Уровень базы, до которого компьютер ее улучшает")] public int maxLevelBaseAI = 3;
        [HideInInspector] public AIBehavior curAIBehavior;

        [HideInInspector] public float totalExperienceBase;
        [HideInInspector] public float[] totalExperienceUnits = new float[5];

        [Space]
        [Header("Очереди")]
        [HideInInspector] public List<int> queueUnits = new List<int>();
        [HideInInspector] public float timerQueueUnits;
        [HideInInspector] public int queueBase;
        [HideInInspector] public float timerQueueBase;
        bool isActiveBase;
        float timerGold;
        float timerAI;

        public void ActiveBase(bool isActive) { isActiveBase = isActive; }
        public void SetupUser(User user) { thisUser = user; }

        /// <summary>
        /// Установить здание (его StartUnit) с изученными способностями базы; SetupUnit поднимет базу до 1 уровня
        /// </summary>
        public void SetupBase()
        {
            // The complexity value indexes aIBehaviors, so the array needs one entry for each
            // AIComplexity value.
            curAIBehavior = aIBehaviors[(int)aIComplexity];
            // The first automatic order waits a full orderDelay.
            timerAI = curAIBehavior.orderDelay;
            timerGold = 0;
            levelBase = 0;
            // Passing -1 selects the base's own learned abilities.
            thisBase.bonusStats = GetUserBonuses(-1);
            thisBase.StartUnit();
        }

        public void LevelUpBase(int addLevel) { levelBase += addLevel; }

        public int GetPrice(int numberUnitType)
        {
            return Mathf.RoundToInt(unitRace.GetStat(unitRace.unitTypes[numberUnitType], TypeStats.price, GetUserBonuses(numberUnitType)));
        }

        public float GetPreparation(int numberUnitType)
        {
            return unitRace.GetStat(unitRace.unitTypes[numberUnitType], TypeStats.preparation, GetUserBonuses(numberUnitType));
        }

        /// <summary>
        /// Цена улучшения: цена базы × текущий уровень
        /// </summary>
        public int GetLevelUpPrice()
        {
            // Upgrade cost grows with the current level: a base price of 100 costs 200 at level 2
            // and nothing at level 0.
            return Mathf.RoundToInt(unitRace.GetStat(unitRace.baseType, TypeStats.price, thisBase.bonusStats) * levelBase);
        }

        public float GetLevelUpPreparation()
        {
            return unitRace.GetStat(unitRace.baseType, TypeStats.preparation, thisBase.bonusStats);
        }

        /// <summary>
        /// Заказать юнита: оплата и конец очереди; без золота ничего не заказывается
        /// </summary>
        public bool OrderUnit(int numberUnitType)
        {
            int price = GetPrice(numberUnitType);
            if (gold < price) return false;
            gold -= price;
            // The timer is set only when the queue was empty. Otherwise the front order keeps
            // counting down, and this one gets its timer when it reaches the front.
            if (queueUnits.Count == 0) timerQueueUnits = GetPreparation(numberUnitType);
            queueUnits.Add(numberUnitType);
            return true;
        }

        /// <summary>
        /// Заказать улучшение базы: оплата и очередь улучшений
        /// </summary>
        public bool OrderLevelUp()
        {
            int price = GetLevelUpPrice();
            if (gold < price) return false;
            gold -= price;
            if (queueBase == 0) timerQueueBase = GetLevelUpPreparation();
            queueBase++;
            return true;
        }

        /// <summary>
        /// Cancelling drops the queued orders without returning their gold.
        /// </summary>
        public void CancelQueueBase() { queueBase = 0; timerQueueBase = 0; }
        public void CancelQueueUnits() { queueUnits.Clear(); timerQueueUnits = 0; }

        void Update()
        {
            // Units destroyed by the engine compare equal to null, so this drops them from the
            // group every frame, even while the base is inactive.
            unitGroup.RemoveAll(unit => unit == null);
            // Пока база активна и оба здания стоят
            if (!isActiveBase || thisBase.health <= 0 || enemyBase.thisBase.health <= 0) return;

            // Доход: каждую секунду уровень базы × incomeGold
            timerGold += Time.deltaTime;
            if (timerGold >= 1)
            {
                // Subtracting 1 instead of resetting keeps the leftover fraction, so 1.02 leaves
                // 0.02. At level 3 with incomeGold 5, each payout is 15 gold.
                timerGold -= 1;
                gold += levelBase * incomeGold;
            }

            // Очередь юнитов: готовится первый в очереди
            if (queueUnits.Count > 0)
            {
                timerQueueUnits -= Time.deltaTime;
                // At most one unit leaves per frame, and an overshoot below zero is not carried
                // into the next unit's timer.
                if (timerQueueUnits <= 0)
                {
                    SpawnUnit(queueUnits[0]);
                    queueUnits.RemoveAt(0);
                    if (queueUnits.Count > 0) timerQueueUnits = GetPreparation(queueUnits[0]);
                }
            }

            // Очередь улучшения базы
            if (queueBase > 0)
            {
                timerQueueBase -= Time.deltaTime;
                if (timerQueueBase <= 0)
                {
                    // Each completed upgrade adds one level and starts the next queued upgrade's
                    // full timer.
                    queueBase--;
                    LevelUpBase(1);
                    if (queueBase > 0) timerQueueBase = GetLevelUpPreparation();
                }
            }

            // Компьютер: каждые orderDelay секунд случайный доступный юнит и улучшение базы
            if (aI)
            {
                timerAI -= Time.deltaTime;
                if (timerAI <= 0)
                {
                    timerAI = curAIBehavior.orderDelay;
                    // Candidates are all unit types whose price fits the current gold.
                    // Random.Range with integers excludes its upper bound, so every candidate can
                    // be picked.
                    List<int> affordable = new List<int>();
                    for (int i = 0; i < unitRace.unitTypes.Count; i++)
                    {
                        if (gold >= GetPrice(i)) affordable.Add(i);
                    }
                    if (affordable.Count > 0) OrderUnit(affordable[Random.Range(0, affordable.Count)]);
                    // The AI queues at most one upgrade at a time and stops at maxLevelBaseAI.
                    // Without enough gold, OrderLevelUp just returns false.
                    if (queueBase == 0 && levelBase < maxLevelBaseAI) OrderLevelUp();
                }
            }
        }

        /// <summary>
        /// Выпустить готового юнита из базы против вражеской базы
        /// </summary>
        void SpawnUnit(int numberUnitType)
        {
            GameObject newUnitObject = Instantiate(unitPrefab);
            newUnitObject.transform.position = spawnPoint.position;
            newUnitObject.transform.rotation = transform.rotation;
            Unit newUnit = newUnitObject.GetComponent<Unit>();
            // Team and race are copied from the base building, and the random flags are cleared so
            // the unit keeps the race and type set here.
            newUnit.numberTeam = thisBase.numberTeam;
            newUnit.numberUnitRace = thisBase.numberUnitRace;
            newUnit.numberUnitType = numberUnitType;
            newUnit.myBase = this;
            // Every spawned unit is sent toward the enemy base's transform.
            newUnit.globalTarget = enemyBase.transform;
            newUnit.randonRace = false;
            newUnit.randomTypeUnit = false;
            newUnit.bonusStats = GetUserBonuses(numberUnitType);
            unitGroup.Add(newUnit);
        }

        /// <summary>
        /// Изученные игроком способности типа юнита (-1 - база); у компьютера их нет
        /// </summary>
        List<Ability_BonusStats> GetUserBonuses(int numberUnitType)
        {
            List<Ability_BonusStats> bonuses = new List<Ability_BonusStats>();
            // AI bases get no ability bonuses at all.
            if (aI) return bonuses;
            int race = thisBase.numberUnitRace;
            // The ability tables come from the building's unitRaces list, indexed by the
            // building's own race number.
            UnitType unitType = numberUnitType < 0 ? thisBase.unitRaces[race].baseType : thisBase.unitRaces[race].unitTypes[numberUnitType];
            User_LevelUnitRace levelRace = thisUser.GetLevelRace(race);
            int[] numbersAbility = (numberUnitType < 0 ? levelRace.GetBaseLevel() : levelRace.GetLevelCurrentUnit(numberUnitType)).GetNumbersAbility();
            // i-й изученный индекс выбран из способностей (i + 2)-го уровня, 0 - не изучено
            for (int i = 0; i < numbersAbility.Length; i++)
            {
                int number = numbersAbility[i];
                // For example, stored indexes {2, 0, 1, 0, ...} add the choice numbered 2 from
                // abilities[0] and the choice numbered 1 from abilities[2], and the zeros are
                // skipped.
                if (number != 0) bonuses.Add(unitType.abilities[i].bonusStats.Find(bonus => bonus.indexAbility == number));
            }
            return bonuses;
        }
    }
}
