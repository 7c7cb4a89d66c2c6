using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays particle effects by name. The string passed to PlayFx picks the effect whose GameObject
/// name matches it.
/// </summary>
public class AnimationEnentPlayFx : MonoBehaviour
{

    public ParticleSystem[] fxs;
    public bool ignoreMessage;
    private Dictionary<string, ParticleSystem> fxDictionary;
    void Start()
    {
        fxDictionary = new Dictionary<string, ParticleSystem>();
        for(int i=0;i<fxs.Length;i++)
        {
            if (fxs[i] == null)
                continue;
            // Effect names must be unique, because Dictionary.Add throws on a repeated key.
            fxDictionary.Add(fxs[i].name, fxs[i]);
             
        }
    }


    void PlayFx(string message)
    {

       // With ignoreMessage set, every effect plays and the message is not looked at.
       if(ignoreMessage)
       {
           foreach (var fx in fxs)
           {
               ParticleSystemPlayHelper.PlayFx(fx, true);
           }
           return;
       }
       
        ParticleSystem fxItem = null;
        // An unknown name plays nothing.
        if (!fxDictionary.TryGetValue(message, out fxItem))
            return;
        ParticleSystemPlayHelper.PlayFx(fxItem, true);
    }
}
