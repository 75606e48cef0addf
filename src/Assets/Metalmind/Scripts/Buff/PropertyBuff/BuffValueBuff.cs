/*
 * Scales the target avatar's GlobalShutDownTimeRate by ActualWorkValue while active. StartTheBuff
 * multiplies the value in and EndTheBuffWork divides it back out, so a rate of 1 with value 0.5
 * goes to 0.5 and returns to 1.
 */
using UnityEngine;

public class BuffValueBuff : Buff
{
    public TypeOfEffect EffectType;

    public float ActualWorkValue = 1;

    public enum TypeOfEffect
    {
        Positive,
        Negative
    }

    public override void EndTheBuffWork(TypeOfEnding endingType)
    {
        base.EndTheBuffWork(endingType);

        TargetAvatar.GlobalShutDownTimeRate /= ActualWorkValue;
    }

    public override void StartTheBuff()
    {
        base.StartTheBuff();

        Debug.Log("开始buff ： " + TargetAvatar.GlobalShutDownTimeRate);
        
        UpdateTargetAvaProperty();
    }

    public override void ChangeBuffProperty<T>(T sourceObj, float effectV)
    {
        base.ChangeBuffProperty(sourceObj, effectV);
        
        switch (EffectType)
        {
            case TypeOfEffect.Positive:
                ActualWorkValue = effectV;
                break;
            case TypeOfEffect.Negative:
                ActualWorkValue = -effectV;
                break;
        }
         ActualWorkValue = effectV;
    }

    public override void UpdateTargetAvaProperty()
    {
        // Each call multiplies again, while EndTheBuffWork divides only once.
        TargetAvatar.GlobalShutDownTimeRate *= ActualWorkValue;

    }
}
