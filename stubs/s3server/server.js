// Stand-in for Amazon S3: serves one bucket on 127.0.0.1 through @20minutes/s3rver.
// Usage: node server.js [port] [directory] [bucket]
// (or S3_PORT, S3_DIRECTORY, S3_BUCKET in the environment; defaults 4568, ./data, test-bucket)
const path = require('node:path')
const S3rver = require('@20minutes/s3rver')

const port = Number(process.argv[2] || process.env.S3_PORT || 4568)
const directory = path.resolve(process.argv[3] || process.env.S3_DIRECTORY || path.join(__dirname, 'data'))
const bucket = process.argv[4] || process.env.S3_BUCKET || 'test-bucket'

new S3rver({
  address: '127.0.0.1',
  port,
  directory,
  silent: true,
  allowMismatchedSignatures: true,
  configureBuckets: [{ name: bucket }],
})
  .run()
  .then(({ address, port }) => console.log(`S3 stand-in on http://${address}:${port}, bucket ${bucket}, data in ${directory}`))
  .catch((err) => {
    console.error(err)
    process.exit(1)
  })
