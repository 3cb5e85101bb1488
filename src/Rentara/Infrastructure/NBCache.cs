using System;
using System.Collections.Generic;
using System.Threading;

namespace Rentara.Infrastructure
{
	/// <summary>
	/// Every access to the dictionary, including the timer callback, happens under locker.
	/// </summary>
	public class NBCacheManager<K,V>
	{
		/// <summary>
		/// Constructor -- Automatically starts the timer that calls CheckExpired
		/// </summary>
		public NBCacheManager()
		{
			// See what timeouts exist.
			timeoutTimer = new Timer(new TimerCallback(CheckExpired), null, 30000, 60000);
		}

		/// <summary>
		/// Check if any objects have expired by examining the Expire DateTime in the object
		/// </summary>
		private void CheckExpired(object stateInfo)
		{
			// The timer callback runs on a thread-pool thread, concurrently with Set and Get.
			lock (locker)
			{
				// Make a list of keys for removal
				List<K> keys = new List<K>();
				// Keys are copied first because ExpireObject removes entries, and removing during
				// enumeration would throw.
				foreach (K key in cache.Keys)
					keys.Add(key);

				foreach (K key in keys)
					ExpireObject(key, false);
			}
		}

		private class NBCacheObject
		{
			public bool IsSliding { get; set; }
			public TimeSpan TTL { get; set; }
			public DateTime Expire { get; set; }
			public V Value { get; set; }
		}

		/// <summary>
		/// First check after 30 s, then every 60 s, so an item can outlive its Expire by up to
		/// about a minute.
		/// </summary>
		private Timer timeoutTimer;

		private Dictionary<K, NBCacheObject> cache = new Dictionary<K, NBCacheObject>();

		private object locker = new object();

		/// <summary>
		/// Add a new object to the cache which uses a SlidingExpiry scheme
		/// </summary>
		/// <param name="key">Key by which to fetch the object with Get</param>
		/// <param name="value">The object to cache.  Do not cache null objects</param>
		/// <param name="ttl">Time to live, renewed each time the object is fetched</param>
		public void Set(K key, V value, TimeSpan ttl)
		{
			// The old entry must go before Add, which throws on a duplicate key. Storing the same
			// reference skips BeforeExpire and Dispose.
			lock (locker)
			{
				// If the key exists, expire it and let the event handlers run (the same object is kept).
				if (cache.ContainsKey(key))
					if (ReferenceEquals(cache[key].Value, value)) cache.Remove(key); else ExpireObject(key, true);

				// Create a new value
				cache.Add(key, new NBCacheObject()
				{
					IsSliding = true,
					TTL = ttl,
					Expire = DateTime.Now + ttl,
					Value = value,
				});
			}
		}

		/// <summary>
		/// Set a value that expires at a certain time thereafter
		/// </summary>
		/// <param name="key">Key by which to fetch the object with Get</param>
		/// <param name="value">The object to cache.  Do not cache null objects</param>
		/// <param name="expire">When to have the object expire</param>
		public void Set(K key, V value, DateTime expire)
		{
			// TTL stays unset because fixed-time entries never renew.
			lock (locker)
			{
				// If the key exists, expire it and let the event handlers run (the same object is kept).
				if (cache.ContainsKey(key))
					if (ReferenceEquals(cache[key].Value, value)) cache.Remove(key); else ExpireObject(key, true);

				// Create a new value
				cache.Add(key, new NBCacheObject()
				{
					IsSliding = false,
					Expire = expire,
					Value = value,
				});
			}
		}

		/// <summary>
		/// Retreives an object
		/// </summary>
		public bool Get(K key, out V obj)
		{
			bool ret = false;
			lock (locker)
			{
				obj = default(V);

				// Find an item in the cache
				if (cache.ContainsKey(key))
				{
					// Each hit pushes a sliding expiry forward by TTL, so an item read more often
					// than its TTL never expires.
					NBCacheObject cachedobj = cache[key];

					// Update the Expiry time if it is sliding
					if (cachedobj.IsSliding)
						cachedobj.Expire = DateTime.Now + cachedobj.TTL;

					// Return this object
					obj = cachedobj.Value;
					ret = true;
				}
			}
			return ret;
		}

		/// <summary>
		/// Handlers run while the lock is held, so every other cache call waits until they return.
		/// </summary>
		public event BeforeExpireHandler BeforeExpire;

		/// <summary>
		/// Callers must hold locker. force skips the time check.
		/// </summary>
		private void ExpireObject(K key, bool force)
		{
			if (cache.ContainsKey(key))
			{
				NBCacheObject cachedobj = cache[key];
				if (force || cachedobj.Expire < DateTime.Now)
				{
					// Remove from the cache
					cache.Remove(key);

					// Event Handler
					if (BeforeExpire != null)
						BeforeExpire(cachedobj.Value);

					// Call Dispose method if object is IDisposable
					if (cachedobj.Value is IDisposable)
					{
						// Disposed only after BeforeExpire, so handlers still receive a usable
						// object.
						IDisposable o = cachedobj.Value as IDisposable;
						o.Dispose();
					}

					// Remove this object to ready it for collection
					cachedobj = null;
				}
			}
		}
	}
}
