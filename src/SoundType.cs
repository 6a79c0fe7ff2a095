/// <summary>
/// Sound cue identifiers, marked serializable; members take the values 0 to 24 in declaration
/// order.
/// </summary>
[System.Serializable]
public enum SoundType
{
    Звук_нажатия_на_кнопку,
    Звук_наведения_на_кнопку_и_на_задания,
    Звук_появления_задания,
    Звук_открытия_портрета_охотника,
    Звук_отправки_охотника_на_задание,
    Звук_продолжить_при_отправке_охотников,
    Звук_остаётся_четверть_времени_до_конца_дня,
    Звук_окончания_дня,
    Звук_появления_дополнительного_выбора,
    Звук_появления_уведомления_результата,
    Открытие_результата_успешно_выполненного,
    Открытие_результата_о_провале,
    Звук_перелистывания_охотников,
    Звук_покупки_навыка,
    Звук_покупки_случайного_навыка,
    Звук_попытки_покупки_навыка_когда_недостаточно_денег,
    Звук_попытки_покупки_навыка_когда_предел_навыков,
    Звук_сброса_всех_навыков,
    /// <summary>
    /// Voice_Hunter_1 has the value 18, so Voice_Hunter_n equals 17 plus n; for example,
    /// Voice_Hunter_7 is 24.
    /// </summary>
    Voice_Hunter_1,
    Voice_Hunter_2,
    Voice_Hunter_3,
    Voice_Hunter_4,
    Voice_Hunter_5,
    Voice_Hunter_6,
    Voice_Hunter_7,
}
