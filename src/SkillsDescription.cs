/*
 * Holds a static lookup from skill name to a description of that skill, and a static pointer to
 * the component that is set when it starts.
 */
using System.Collections.Generic;
using UnityEngine;

public class SkillsDescription : MonoBehaviour
{
    public static SkillsDescription instance;

    /// <summary>
    /// This is static, so lookups need no instance. Keys must match exactly: the indexer throws
    /// KeyNotFoundException for an unknown name, while TryGetValue returns false.
    /// </summary>
    public static Dictionary<string, string> Skills = new Dictionary<string, string>()
    {
        { "Живучий", "Устойчивость к ранам и способность нести тяжёлые предметы" },
        { "Тихий", "Шпионаж, слежка, кража, незаметность" },
        { "Проницательный", "Расследования, поиск улик, расспросы, меткая стрельба" },
        { "Акробат", "Быстрая реакция, акробатика, взлом замков, погоня" },
        { "Громила", "Открытый бой, усиленная атака и отражение урона" },
        { "Защищённый", "Умеренное противостояние магии, гипнозу, проклятьям и магическим ловушкам" },
        { "Архивариус", "Понимание обрядов, ритуалов, артефактов, текстов и символов" },
        { "Мастер зелий", "Понимание механизмов и лабораторий, знание ядов и других опасных веществ" },
        { "Оратор", "Способность убеждать, узнавать нужную информацию, привлекать на свою сторону" },
        { "Диагност", "Способность чувствовать искажения в реальности и живых существах и противостоять им" }
    };

    void Start()
    {
        // This is assigned in Start rather than Awake, so code that reads instance from its own
        // Awake may still see null.
        instance = this;
    }

}
