#!/usr/bin/env python3
"""Stand-in for the WMS payment hub that Mellatec.Portal.ApiClient.DefaultApiClient posts to.

POST /api/PaymentHub with a ThirdPaymentRequest (JSON) creates an unpaid payment order and answers
with its payment parameters (OtherRechargesResponse). GET /api/PaymentHub lists the orders made.
Usage: stubs/paymenthub.py [PORT]   binds 127.0.0.1 (PORT 0 takes a free one); prints its URL first.
"""
import datetime
import json
import sys
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

ORDERS = []


class PaymentHub(BaseHTTPRequestHandler):
    def do_GET(self):
        self.answer(200 if self.known() else 404, ORDERS if self.known() else {'ErrCode': '404'})

    def do_POST(self):
        if not self.known():
            return self.answer(404, {'ErrCode': '404'})
        request = json.loads(self.rfile.read(int(self.headers.get('Content-Length', 0))) or b'{}')
        amount = request.get('Amount') or 0
        if amount <= 0:
            return self.answer(200, {'ErrCode': '400', 'ErrMsg': 'Amount must be above 0'})
        number = 'PH%s%04d' % (datetime.datetime.now().strftime('%Y%m%d'), len(ORDERS) + 1)
        order = {'RecordId': str(uuid.uuid4()), 'AduitNo': number, 'BusinessNO': request.get('BusinessNO'),
                 'Amount': amount, 'PayType': request.get('PayType'), 'RechargeType': request.get('RechargeType'),
                 'NotifyUrl': request.get('NotifyUrl'), 'Status': 'Unpaid'}
        ORDERS.append(order)
        self.answer(200, {'RecordId': order['RecordId'], 'AduitNo': number,
                          'QRString': 'KHQR|%s|%s|%s' % (number, request.get('BusinessNO'), amount),
                          'PaymentParams': json.dumps({'AduitNo': number, 'PayType': order['PayType']}),
                          'RechargeData': json.dumps(order), 'RechargeAmount': amount, 'AccountAmount': amount,
                          'FeeAmount': 0, 'Rate': 1})

    def known(self):
        return self.path.rstrip('/').lower() == '/api/paymenthub'

    def answer(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header('Content-Type', 'application/json')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, *args):
        pass


if __name__ == '__main__':
    server = ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1]) if len(sys.argv) > 1 else 8090), PaymentHub)
    print('http://127.0.0.1:%d/' % server.server_port, flush=True)
    server.serve_forever()
