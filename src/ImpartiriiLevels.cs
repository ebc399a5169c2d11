/*
 * Serializable data holder grouping one level's term numbers, question, answer numbers and hover
 * objects; it has no behaviour.
 */
using UnityEngine;

[System.Serializable]
public class ImpartiriiLevels
{
    public ImpartiriiNumber[] questionNumbersTerm1; //impartit
    public ImpartiriiNumber questionNumbersTerm2; //impartitor
    public ImpartiriiQuestion question;
    public ImpartiriiNumber[] asnwers;
    public GameObject[] badHovers;
    public GameObject[] hovers;
}
