/*
 * Lazily creates one shared T on the first Instance() call by invoking its parameterless
 * non-public constructor through reflection, then returns that cached object on every later call.
 */
using System;
using System.Reflection;
using UnityEngine;

namespace MyTools {
	public abstract class Singleton<T> where T : Singleton<T> {
		protected static T instance;
		public static T Instance(){
			if(instance == null){
				ConstructorInfo[] ctors = typeof(T).GetConstructors(
					BindingFlags.Instance | BindingFlags.NonPublic);
				ConstructorInfo ctor = Array.Find(ctors, c => c.GetParameters().Length == 0);
				if (ctor == null) {
					// Only non-public constructors are searched, so a T whose parameterless
					// constructor is public fails here.
					throw new Exception("Non-public ctor() not found!");
				}
				
				instance = ctor.Invoke(null) as T;
			}
			
			return instance;
		}
	}
}
